/*
 * Controls a pooled drone. Its animation stays off until RunPlayback turns the Animator on. Die
 * turns it off again, detaches the drone and gives it back to the pool.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using EZ_Pooling;

public class Drone : MonoBehaviour
{
    Animator anim;

    public float ReturnCurve = 20f;
    public float ReturnSpeed = 1f;
    // Use this for initialization
    void Awake()
    {
        anim = GetComponent<Animator>();
    }
	
	public void RunPlayback()
	{
		anim.enabled = true;
    }

    public void Die()
    {
        anim.enabled = false;
        // Detaching first keeps the despawned drone from staying under its old parent.
        transform.parent = null;
        EZ_PoolManager.Despawn(transform);
    }
}
