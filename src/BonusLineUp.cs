/*
 * A bonus that, when a ball that is not bonused enters its trigger, calls the game controller's
 * BonusMoveLineUp and then Die. Its end-of-move handler is empty, so it is removed only through
 * Hit.
 */
using System.Collections;
using UnityEngine;

public class BonusLineUp : BonusAdd
{
    private string Name = "BonusUp";

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponentInParent<Ball>().IsBonused)
        {
            return;
        }
        Hit();
    }

    public override void Hit(int count = 1)
    {
        SuperManager.Instance.GameController.BonusMoveLineUp();
        Die();
    }

    protected override void Start() { }

    protected virtual void CheckToLive()
    {
    }

    protected override void AdditionalEnables()
    {
        EventManager.OnEndMove += CheckToLive;
    }

    protected override void AdditionalDisables()
    {
        EventManager.OnEndMove -= CheckToLive;
    }

    /// <summary>
    /// Plays the BonusUp sound, then runs the same dissolve as the other bonuses, from 1 down by 5
    /// per second, before restoring state and despawning.
    /// </summary>
    protected override IEnumerator coroutineDying()
    {
        AudioManager.PlayAudio(Name);

        float time = 1f;
        while (time>0)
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
}
