/*
 * Destroys its GameObject once the time added up over frames reaches deathtimer seconds, ten by
 * default.
 */
using UnityEngine;

public class destroyMe : MonoBehaviour {

	private float timer;

    public float deathtimer = 10f;

	// Initialization
	void Start () {
	
	}
	
	// Called once per frame
	void Update () {

        timer += Time.deltaTime;

		if(timer >= deathtimer) {
            Destroy(gameObject);
		}
	}
}
