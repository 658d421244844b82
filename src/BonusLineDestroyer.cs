/*
 * A bonus block that fires beams both ways along one axis when a ball that is not bonused enters
 * its trigger. Each beam calls Hit on the enemy and boss field objects it meets before a
 * Border-tagged collider, and two line renderers flash to draw the beams. Entering the trigger
 * marks the block activated; it dissolves and returns itself to the pool on the next OnEndMove
 * event. The disable hook clears that flag and the subscription, so a respawned block starts idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BonusLineDestroyer : FieldObject
{
    public enum Dir
    {
        HORIZONTAL,
        VERTICAL
    }

    public MeshRenderer mRenderer;   // ссылка на кубик
    public Collider2D mCollider;      // коллайдер кубика
    public Dir direction;   //Направление движения

    [SerializeField]
    LineRenderer Lr1;

    [SerializeField]
    LineRenderer Lr2;

    Vector2 dir1;
    Vector2 dir2;
    
    Coroutine boom;

    private bool isActivated; //активация 
    private string NameSoundLazer = "BonusLazer";

    /// <summary>
    /// The beam directions are read from the transform once here, so rotating the block later does
    /// not turn the beams.
    /// </summary>
    protected override void Start()
    {
        //задание направления
        if (direction == Dir.VERTICAL)
        {
            dir1 = transform.up;
            dir2 = -transform.up;
        }
        else
        {
            dir1 = transform.right;
            dir2 = -transform.right;
        }

        // The beams stay hidden until BoomEffect shows them.
        Lr1.enabled = false;
        Lr2.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponentInParent<Ball>().IsBonused)
        {
            return;
        }

        // Once activated, the block dies at the next OnEndMove, but it can still fire again on
        // further trigger entries before then.
        isActivated = true;
        Shoot();
    }

    private void Shoot()
    {
        // Both rays start at the block's centre, run without a length limit and point in opposite
        // directions.
        RaycastHit2D[] hits1 = Physics2D.RaycastAll(transform.position, dir1, Mathf.Infinity);
        RaycastHit2D[] hits2 = Physics2D.RaycastAll(transform.position, dir2, Mathf.Infinity);

        foreach (var h in hits1)
        {
            var fl = h.transform.GetComponent<FieldObject>();
            if (fl != null)
            {
                if (fl.Type == ObjectType.BOSS || fl.Type == ObjectType.ENEMY ||
                    fl.Type == ObjectType.ENEMY_CUT || fl.Type == ObjectType.ENEMY_TRIAN ||
                    fl.Type == ObjectType.ENEMY_TRIANINVERS)
                {
                    fl.Hit();
                }
            }
            // The loop stops at the first Border-tagged hit in array order, which also sets where
            // the beam is drawn to; hits after it in the array take no damage. If no hit has that
            // tag, Lr1 keeps its earlier positions.
            if (h.transform.tag.Contains("Border"))
            {
                Lr1.SetPosition(0, transform.position);
                Lr1.SetPosition(1, h.point);
                break;
            }
        }
        foreach (var h in hits2)
        {
            var fl = h.transform.GetComponent<FieldObject>();
            if (fl != null)
            {
                if (fl.Type == ObjectType.BOSS || fl.Type == ObjectType.ENEMY ||
                    fl.Type == ObjectType.ENEMY_CUT || fl.Type == ObjectType.ENEMY_TRIAN ||
                    fl.Type == ObjectType.ENEMY_TRIANINVERS)
                {
                    fl.Hit();
                }
            }
            if (h.transform.tag.Contains("Border"))
            {
                Lr2.SetPosition(0, transform.position);
                Lr2.SetPosition(1, h.point);
                break;
            }

        }
        // Damage is applied on every shot, but the beam effect restarts only after the previous
        // one has finished and cleared boom.
        if (boom == null)
            boom = StartCoroutine(BoomEffect());

    }

    private IEnumerator BoomEffect()
    {
        AudioManager.Instance.Play(NameSoundLazer);

        Lr1.enabled = true;
        Lr2.enabled = true;

        Lr1.widthMultiplier = 0;

        // Each beam widens from 0 to 0.1 over 0.009 s, then narrows back to 0 over another 0.009
        // s; the renderers are switched off at 0.1 s either way.
        DOTween.To(() => Lr1.widthMultiplier, x => Lr1.widthMultiplier = x, 0.1f,0.009f).OnComplete(() =>
        {
            DOTween.To(() => Lr1.widthMultiplier, x => Lr1.widthMultiplier = x, 0f, 0.009f);
        });
        DOTween.To(() => Lr2.widthMultiplier, x => Lr2.widthMultiplier = x, 0.1f, 0.009f).OnComplete(() =>
        {
            DOTween.To(() => Lr2.widthMultiplier, x => Lr2.widthMultiplier = x, 0f, 0.009f);
        });

        yield return new WaitForSeconds(0.1f);
        Lr1.enabled = false;
        Lr2.enabled = false;

        boom = null;
    }

    protected override void Die()
    {
        StartCoroutine(coroutineDying());
    }

    /// <summary>
    /// The collider is disabled first so the dissolving block takes no more triggers.
    /// _DissolvePower falls from 1 by 5 per second, about 0.2 s or roughly 12 frames at 60 fps. The
    /// shader value, collider and row and column are then restored before despawning, so a pooled
    /// copy comes back whole.
    /// </summary>
    protected IEnumerator coroutineDying()
    {
        float time = 1f;
        mCollider.enabled = false;

        while (time > 0f)
        {
            yield return new WaitForEndOfFrame();

            mRenderer.material.SetFloat("_DissolvePower", time);
            time -= 5f * Time.deltaTime;
        }
        RowNum = 1;
        ColNum = 0;
        mRenderer.material.SetFloat("_DissolvePower", 1f);
        mCollider.enabled = true;
        EZ_Pooling.EZ_PoolManager.Despawn(transform);
    }

    /// <summary>
    /// Hides the beams, drops the OnEndMove subscription and clears activation, so a respawned
    /// block shows no stale lines and does not die at the first move end.
    /// </summary>
    protected override void AdditionalDisables()
    {
        Lr1.enabled = false;
        Lr2.enabled = false;
        EventManager.OnEndMove -= CheckToLive;
        isActivated = false;
    }
    protected override void AdditionalEnables()
    {
        EventManager.OnEndMove += CheckToLive;
    }

    protected virtual void CheckToLive()
    {
        if (isActivated)
        {
            Die();
        }
    }
}
