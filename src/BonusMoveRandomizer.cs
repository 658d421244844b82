/*
 * A bonus block that, while a ball stays in its trigger, turns the ball to a random direction
 * within an angle range measured from straight up, and briefly shrinks itself. Once touched it is
 * marked activated and dies on the next end-of-move, enemy-trigger-end or ready event. A block
 * flagged IsMadeByStuck dies on any of these even if untouched, and also on OnDieRandomStuck.
 * Dying dissolves it and returns it to the pool, and the disable hook clears both flags.
 */
using System.Collections;
using UnityEngine;

public class BonusMoveRandomizer : FieldObject
{
    public MeshRenderer mRenderer;   // ссылка на кубик
    public Collider2D mCollider;      // коллайдер кубика
    public bool IsMadeByStuck;
    private string NameSoundRandom = "BonusRandom";

    [SerializeField]
    private float lowerAlpha = -45f;
    [SerializeField]
    private float upperAlpha = 45f;

    protected bool isActivated; //активация 
    protected Coroutine mCoroutineReact;

    protected int amount = 1;
    /// <summary>
    /// Reads as 1, and any assignment resets it to 1 whatever value is given.
    /// </summary>
    public override int Count
    {
        get
        {
            return amount;
        }

        set
        {
            amount = 1;
        }
    }

    protected override void Start() { }

    protected virtual void OnTriggerStay2D(Collider2D other)
    {
        
        Ball ball = other.GetComponentInParent<Ball>();
        // Bonused balls are ignored unless this block was made by being stuck; slave balls are
        // ignored in both cases.
        if ((ball.IsBonused && !IsMadeByStuck)|| ball.IsSlave)
        {
            return;
        }
        // Only one scale pulse runs at a time, but the ball is redirected on every stay callback.
        if (mCoroutineReact == null)
        {
            mCoroutineReact = StartCoroutine(coroutineReact());
        }
        isActivated = true;
        // The angle is measured from +Y, with sine giving x and cosine giving y. So 0° points
        // straight up, and 30° within the default ±45° gives (0.5, 0.87).
        float cur = Random.Range(lowerAlpha, upperAlpha) * Mathf.Deg2Rad;
        ball.RandomizeMove(new Vector2(Mathf.Sin(cur), Mathf.Cos(cur)));
    }

    protected IEnumerator coroutineReact ()
    {
        Play();
        var startScale = transform.localScale;
        // Shrinks the block to 90% for 0.01 s, then puts back the saved scale.
        transform.localScale = transform.localScale * 0.9f;
        yield return new WaitForSeconds (0.01f);
        transform.localScale = startScale;
        mCoroutineReact = null;
    }

    protected virtual void Play()
    {
        AudioManager.Instance.Play(NameSoundRandom);
    }

    protected virtual void CheckToLive()
    {
        if (isActivated||IsMadeByStuck)
        {
            Die();
        }
    }

    protected void DieRandomStuck ()
    {
        if (IsMadeByStuck)
        {
            Die();
        }
    }

    protected override void Die()
    {
        StartCoroutine(coroutineDying());
    }

    protected virtual IEnumerator coroutineDying()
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
    protected override void AdditionalEnables()
    {
        EventManager.OnEndMove += CheckToLive;
        EventManager.OnEnemyTriggerEnd += CheckToLive;
        EventManager.OnDieRandomStuck += DieRandomStuck;
        EventManager.OnReady += CheckToLive;
    }
    protected override void AdditionalDisables()
    {
        EventManager.OnEndMove -= CheckToLive;
        EventManager.OnEnemyTriggerEnd -= CheckToLive;
        EventManager.OnDieRandomStuck -= DieRandomStuck;
        // Clearing both flags keeps a respawned block from dying on the first event it receives.
        IsMadeByStuck = false;

        isActivated = false;
        EventManager.OnReady -= CheckToLive;
    }
}
