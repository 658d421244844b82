/*
 * Plays a looping series of explosions by cycling through the particle systems on this object's
 * children, with the boss-destroy sound each time. StartExplode runs the loop until StopExplode
 * stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplodeController : MonoBehaviour {

    private ParticleSystem[] particles;
    private Queue<ParticleSystem> explodesPool;
    private Coroutine Explosions;
    private string NameSoundBossDestroy = "BossDestroy";

    private void Start()
    {
        // Children are queued in hierarchy order, and the queue sets the firing order.
        explodesPool=new Queue<ParticleSystem>();
        for (int i = 0; i < transform.childCount; i++)
        {
            ParticleSystem particle = transform.GetChild(i).GetComponent<ParticleSystem>();
            explodesPool.Enqueue(particle);
        }
    }

    public void StartExplode()
    {
        Explosions = StartCoroutine(coroutineExplosion());
    }

    private IEnumerator coroutineExplosion()
    {
        while (true)
        {
            float delay = Random.Range(0, 0.5f);
            // Dequeuing and then re-enqueuing rotates the queue, so the children fire in turn. A
            // system that is still playing is not restarted, but the sound still plays.
            ParticleSystem particle = explodesPool.Dequeue();
            if (!particle.isPlaying)
            {
                particle.Play();
            }
            AudioManager.PlayAudio(NameSoundBossDestroy);
            explodesPool.Enqueue(particle);
            yield return new WaitForSeconds(delay);
        }
    }

    public void StopExplode()
    {
        if (Explosions != null)
        {
            StopCoroutine(Explosions);
        }
    }
}
