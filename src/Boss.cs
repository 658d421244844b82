/*
 * One hittable part of a boss. It keeps hit points shown in a text mesh and loses them on each
 * collision or Hit. While it is still alive, every hit asks its parent BossFieldObject to flash.
 * When the count first reaches zero it raises the part-die event once. Boss defeat unhooks its
 * movement and disables its collider, enemy-trigger events switch the collider between trigger and
 * solid, and OnDisable restores all of this for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss : FieldObject
{
    public int Level;

    /// <summary>
    /// Перегрузка
    /// </summary>
    public override int Count
    {
        get
        {
            return count;
        }

        set
        {
            count = value;
            text.text = Count.ToString();
        }
    }

    private BossFieldObject mBoss;
    private string NameSoundEnemyHit = "EnemyHit";

    private bool canDie = true;

    private int count;

    [SerializeField]
    private TextMesh text;

    Collider2D mCollider;

    Transform sparksTrans;
    ParticleSystem sparksSystem;

    /// <summary>
    /// Sets RowNum to -Level and gives points plus Level hit points; for points 5 and Level 2,
    /// RowNum is -2 and Count is 7.
    /// </summary>
    public void SetLivePoint(int points)
    {
        RowNum = -Level;
        Count = points + Level;
    }

    private void Awake()
    {
        SpeedAddMax = 0f;
        SpeedAddMin = 0f;
        mBoss = transform.GetComponentInParent<BossFieldObject>();
        mCollider = GetComponent<Collider2D>();
    }

    protected override void Start()
    {
        // Each part gets its own copy of the controller's sparks effect, which is moved to the
        // contact point on every collision.
        sparksTrans = Instantiate(SuperManager.Instance.GameController.Sparks, Vector3.zero, Quaternion.identity);
        sparksSystem = sparksTrans.GetComponent<ParticleSystem>();
    }

    private void Defeat()
    {
        EventManager.OnMoveDown -= MoveDown;
        EventManager.OnMoveUp -= MoveUp;
        this.mCollider.enabled = false;
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (sparksSystem != null)
        {
            sparksSystem.transform.position = other.contacts[0].point;
            sparksSystem.Play();
        }
        Hit();

    }

    public override void Hit(int count = 1)
    {
        Calc(count);
    }

    private void Calc(int count)
    {
        // Clamped at 0, so a hit of 3 on 2 points leaves 0 rather than -1.
        Count -= count;
        Count = Count < 0 ? 0 : Count;

        AudioManager.Instance.Play(NameSoundEnemyHit);

        // canDie turns false at the first zero, so later hits neither flash the boss nor raise
        // part-die again; it is reset only in OnDisable.
        if (canDie)
        {
            mBoss.OnBossPartHit();
            if (Count == 0)
            {
                canDie = false;
                EventManager.TriggerPartDie();
            }
        }
        text.text = Count.ToString();
    }

    void OnTriggerEnable()
    {
        mCollider.isTrigger = true;
    }

    void OnTriggerDisable()
    {
        mCollider.isTrigger = false;
    }

    /// <summary>
    /// No exit movement: the coroutine ends on the next frame.
    /// </summary>
    protected override IEnumerator MoveOut()
    {
        yield return null;
    }

    /// <summary>
    /// Replaces the base handler, so every subscription made in OnEnable is removed here, and the
    /// collider goes back to enabled and non-trigger.
    /// </summary>
    protected override void OnDisable()
    {
        EventManager.OnMoveDown -= MoveDown;
        EventManager.OnMoveUp -= MoveUp;
        EventManager.OnGameRestart -= OnGameRestart;
        EventManager.OnErase -= OnErase;
        EventManager.OnBossDefeat -= Defeat;
        mCollider.enabled = true;
        mCollider.isTrigger = false;
        EventManager.OnEnemyTrigger -= OnTriggerEnable;
        EventManager.OnEnemyTriggerEnd -= OnTriggerDisable;
        canDie = true;
    }

    protected override void OnEnable()
    {
        EventManager.OnMoveDown += MoveDown;
        EventManager.OnMoveUp += MoveUp;
        EventManager.OnGameRestart += OnGameRestart;
        EventManager.OnErase += OnErase;
        EventManager.OnBossDefeat += Defeat;
        EventManager.OnEnemyTrigger += OnTriggerEnable;
        EventManager.OnEnemyTriggerEnd += OnTriggerDisable;
    }
}
