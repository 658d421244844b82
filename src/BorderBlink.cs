/*
 * Dims a border sprite to 60% alpha for 0.1 s on each collision, then restores full alpha.
 * Collisions during a blink are ignored while the coroutine is held in blink.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BorderBlink : MonoBehaviour
{
    public SpriteRenderer mSprite;

    Color startColor;
    Color endColor;
    Coroutine blink;

    private void Awake()
    {
        if (mSprite == null)
        {
            mSprite = GetComponent<SpriteRenderer>();
        }
        // The base colour is forced to full alpha, so a translucent sprite becomes opaque after
        // its first blink.
        startColor = mSprite.color;
        startColor.a = 1f;
        endColor = startColor;
        endColor.a = 0.6f;
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
                if (blink == null)
        {
            blink = StartCoroutine(CorBlink());
        }
    }

    private IEnumerator CorBlink()
    {
        mSprite.color = endColor;
        yield return new WaitForSeconds(0.1f);
        mSprite.color = startColor;
        blink = null;
    }
}
