/*
 * Plays a hit sound and emits one particle at the first contact point when something collides with
 * this border. QueueCount particle systems are created as children in Awake and reused in turn:
 * each collision takes the front one and puts it back at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BorderEffect : MonoBehaviour
{
    public Transform ShinePrefab;
    private string AudioName = "BorderHit";
    public int QueueCount = 10;

    Queue<ParticleSystem> effects;

    private void Awake()
    {
        effects = new Queue<ParticleSystem>();
        for (int i = 0;i<QueueCount;++i)
        {
            Transform effect = Instantiate(ShinePrefab, transform);
            ParticleSystem ps = effect.GetComponent<ParticleSystem>();
            effects.Enqueue(ps);
        }
    }

    void Start()
    {
        
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        AudioManager.Instance.Play(AudioName);

        // With QueueCount at 0 the queue stays empty and only the sound plays.
        if (effects.Count > 0)
        {
            ParticleSystem eff = effects.Dequeue();
            // With no contact point nothing is emitted.
            if (other.contacts.Length>0)
            {
                eff.transform.position = other.contacts[0].point;
                eff.Emit(1);
            }
            effects.Enqueue(eff);
        }

    }
}
