/*
 * The body of a boss. It flashes its shield to HitColor briefly when a part reports a hit, and
 * gives each Boss part hit points for the current level. On the boss-defeat event it hides the
 * parts, unlocks an achievement and plays a shaking, exploding dissolve. Afterwards it restores
 * its shield, parts and shader value, reports the defeat to the GUI manager and returns itself to
 * the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BossFieldObject : FieldObject
{
    public Color HitColor;

    public SkinnedMeshRenderer mShield;
    public SkinnedMeshRenderer mMeshRenderer;

    public Boss[] Parts;

    /// <summary>
    /// Shield colour captured in Awake, used to undo the hit flash and reapplied on enable.
    /// </summary>
    Color curColor;

    Coroutine changeSprite;
    public Transform Explodes;
    ExplodeController explodeController;

    public float DieTime = 0.5f;
    bool isDefeated;
    public void OnBossPartHit()
    {
        // While a flash is running, further hits start no new one.
        if (changeSprite == null)
        {
            changeSprite = StartCoroutine(ChangeSprite());
        }
    }

    public void Create()
    {
        foreach (var b in Parts)
        {
            b.SetLivePoint(GameState.Level);
        }
    }

    protected override void AdditionalEnables()
    {
        mShield.material.color = curColor;
        EventManager.OnBossDefeat += Defeat;
        EventManager.OnBossPartHit += OnBossPartHit;
    }

    protected override void AdditionalDisables()
    {
        EventManager.OnBossDefeat -= Defeat;
        EventManager.OnBossPartHit -= OnBossPartHit;
    }

    /// <summary>
    /// Restores the shield colour and clears the flash handle before dissolving, so the boss does
    /// not stay tinted and later flashes can start.
    /// </summary>
    protected override void Die()
    {
        RowNum = 1;
        ColNum = 0;
        mShield.material.color = curColor;
        changeSprite = null;
        StartCoroutine(coroutineDying());

    }

    private void Awake()
    {
        SpeedAddMax = 0f;
        SpeedAddMin = 0f;

        curColor = mShield.material.color;

        if (Explodes != null)
        {
            explodeController = Explodes.GetComponent<ExplodeController>();
        }
        
    }

    private void Defeat()
    {
        foreach (var b in Parts)
        {
            b.gameObject.SetActive(false);
        }

        AchievementManager.UnlockAchievment(AchievmentType.Godfather);

        isDefeated = true;
        Die();
        
    }

    private IEnumerator ChangeSprite()
    {
        mShield.material.color = HitColor;
        yield return new WaitForSeconds(0.01f);
        mShield.material.color = curColor;
        changeSprite = null;
    }

    private IEnumerator coroutineDying()
    {
        EventManager.OnMoveDown -= MoveDown;
        EventManager.OnMoveUp -= MoveUp;
        mShield.enabled = false;
        float time = 1f;

        // Shakes for 5 s with strength 0.05, vibrato 10 and randomness 90, which can outlast the
        // dissolve.
        transform.DOShakePosition(5f, 0.05f, 10,90f,false,true);

        if (isDefeated)
        {
            explodeController.StartExplode();
        }

        while (time > 0f)
        {
            yield return new WaitForEndOfFrame();

            mMeshRenderer.material.SetFloat("_DissolvePower", time);
            // With DieTime at 0.5, the ramp from 1 to 0 takes about 2 s.
            time -= Time.deltaTime * DieTime;
        }

        if (isDefeated)
        {
            explodeController.StopExplode();
        }

        yield return new WaitForSeconds(0.1f);

        RowNum = 1;
        ColNum = 0;
        mMeshRenderer.material.SetFloat("_DissolvePower", 1f);
        mShield.enabled = true;

        // Parts hidden by Defeat are reactivated here so the pooled boss comes back complete.
        foreach (var b in Parts)
        {
            b.gameObject.SetActive(true);
        }

        if (isDefeated)
        {
            SuperManager.Instance.GUIManager.BossDefeated();
        }
        // Cleared so that a later Die without defeat skips the explosions and the GUI report.
        isDefeated = false;
        EZ_Pooling.EZ_PoolManager.Despawn(transform);

    }
}
