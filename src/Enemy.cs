/*
 * Drives a numbered enemy block that loses health on each collision, flashes a hit material, and
 * dies by dissolving before it goes back to the pool. Count sets the health. Calc lowers it and
 * updates the label; at zero it drops any bonus, reports to Spawner and starts coroutineDying. The
 * enemy-trigger events switch the collider into trigger mode and back; the enable and disable
 * overrides add and remove those subscriptions. Moving up or down reports to Spawner, and each
 * frame the visual child bobs around the transform.
 */
using System.Collections;
using EZ_Pooling;
using UnityEngine;

public class Enemy : FieldObject
{
    public MeshRenderer mShieldLight;
    public SkinnedMeshRenderer mMesh;
    public SkinnedMeshRenderer mSign;
    public SkinnedMeshRenderer mShieldSkin;
    public Animator mAnimator;

    /// <summary>
    /// Bounds in seconds of the random pause after each restart of the animation clip in
    /// CoroutineAnimation.
    /// </summary>
    public float AnimMinWaitTime = 7;
    public float AnimMaxWaitTime = 15;

    public Material CommonMat;
    public Material HitMat;
    public Material SpecialMat;
    public Material DoubleMat;

    /// <summary>
    /// Material the shield returns to after a hit flash. SetSpecial and SetDouble set it, and it is
    /// reset to CommonMat on death.
    /// </summary>
    private Material CurMat;

    public Transform VisualObj;
    /// <summary>
    /// Full height of the bob in Update; the visual swings from half of it above the transform to
    /// half below.
    /// </summary>
    [SerializeField] private float maxBreathe = 0.05f;

    public ParticleSystem Sparks;
    public Color SpecialTextColor;
    public Color DoubleTextColor;
    public Color SpecialSignColor;
    public Color DoubleSignColor;
    public Color CommonTextColor;
    public Color CommonSignColor;
    private Collider2D mCollider;
    private Coroutine changeSprite;
    private int count;
    private GameObject textObject;
    private Coroutine mCoroutineAnimation;
    /// <summary>
    /// Recorded on the first Count assignment after spawn and cleared on disable, so the next spawn
    /// records afresh.
    /// </summary>
    private int? startCount;

    [SerializeField] private TextMesh text;
    /// <summary>
    /// Phase of the bob. Start sets it to a random value, so neighbouring enemies start at
    /// different phases.
    /// </summary>
    private float time;
    public particleColorChanger pcc;
    public ParticleSystem ExplodeParticle;

    [System.Serializable]
    public class gradients
    {
        public Gradient odin;
        public Gradient dwa;
    }

    /// <summary>
    /// Taken from the game controller in Start; one pair is picked at random for the particle
    /// colours.
    /// </summary>
    private gradients[] Gradients;
    private string NameSoundEnemyHit = "EnemyHit";
    private string NameSoundEnemyDestroy = "EnemyDestroy";
    /// <summary>
    /// Guards Calc so the death steps run once even if more hits arrive before despawn; it is reset
    /// at the end of coroutineDying.
    /// </summary>
    private bool canDie = true;


    /// <summary>
    /// Количество здоровья
    /// </summary>
    public override int Count
    {
        get { return count; }
        set
        {
            // Every assignment refreshes the label, so the value set by the spawn code shows at
            // once.
            count = value;
            if (!startCount.HasValue)
            {
                startCount = count;
            }

            text.text = Count.ToString();
        }
    }

    /// <summary>
    /// Превращение в служебный.
    /// </summary>
    public override void SetSpecial()
    {
        if (mShieldLight != null)
        {
            mShieldLight.sharedMaterial = SpecialMat;
        }

        if (mShieldSkin != null)
        {
            mShieldSkin.sharedMaterial = SpecialMat;
        }

        text.color = SpecialTextColor;
        // Using material rather than sharedMaterial gives this enemy its own copy of the sign
        // material, so the colour stays on this enemy.
        mSign.material.color = SpecialSignColor;
        CurMat = SpecialMat;
    }

    /// <summary>
    /// Превращение в двойной.
    /// </summary>
    public override void SetDouble()
    {
        if (mShieldLight != null)
        {
            mShieldLight.sharedMaterial = DoubleMat;
        }

        if (mShieldSkin != null)
        {
            mShieldSkin.sharedMaterial = DoubleMat;
        }

        text.color = DoubleTextColor;
        mSign.material.color = DoubleSignColor;
        CurMat = DoubleMat;
    }

    /// <summary>
    /// Удар
    /// </summary>
    public override void Hit(int count = 1)
    {
        Calc(count);
    }

    protected override void AdditionalEnables()
    {
        EventManager.OnEnemyTrigger += OnTriggerEnable;
        EventManager.OnEnemyTriggerEnd += OnTriggerDisable;
    }

    protected override void AdditionalDisables()
    {
        changeSprite = null;
        startCount = null;
        // Disabling leaves the collider solid, so a pooled enemy does not come back as a trigger.
        mCollider.isTrigger = false;
        EventManager.OnEnemyTrigger -= OnTriggerEnable;
        EventManager.OnEnemyTriggerEnd -= OnTriggerDisable;
    }

    /// <summary>
    /// Установка здоровья и цветов рандомного шейдера
    /// </summary>
    protected override void Start()
    {
        text.text = Count.ToString();
        time = Random.value;
        Gradients = SuperManager.Instance.GameController.Gradients;
        int rand = Random.Range(0, Gradients.Length);
        if (pcc != null)
        {
            pcc.ChangeColor(Gradients[rand].odin, Gradients[rand].dwa);
        }
    }

    protected override void MovedUp()
    {
        // coroutineDying clears canCallGameOver, so a dying enemy that is moved up does not call
        // EnemyOut.
        if (canCallGameOver) Spawner.Instance.EnemyOut();
    }

    protected override void MovedDown()
    {
        Spawner.Instance.EnemyIn();
    }

    protected override void Die()
    {
        StartCoroutine(coroutineDying());
    }

    private void Awake()
    {
        textObject = GetComponentInChildren<TextMesh>().gameObject;
        CurMat = CommonMat;
        mCollider = gameObject.GetComponent<Collider2D>();
        // Starts the first animation cycle; Update restarts it whenever the coroutine has cleared
        // its handle.
        mCoroutineAnimation = StartCoroutine(CoroutineAnimation());
        mSign.material.color = CommonSignColor;
        text.color = CommonTextColor;
    }

    /// <summary>
    /// Анимация и запуск корутины анимации
    /// </summary>
    private void Update()
    {
        if (mCoroutineAnimation == null)
        {
            mCoroutineAnimation = StartCoroutine(CoroutineAnimation());
        }

        Vector3 pos = transform.position;
        // With maxBreathe 0.05, PingPong runs from 0 to 0.05 and back, so the offset swings
        // between +0.025 and -0.025. time grows by 0.5 a second, which makes a full up-and-down
        // cycle take 4 seconds.
        pos.y += maxBreathe / 2 - Mathf.PingPong(time * maxBreathe, maxBreathe);
        time += 0.5f * Time.deltaTime;
        VisualObj.position = pos;
    }

    /// <summary>
    /// Столкновение с шаром
    /// </summary>
    private void OnCollisionEnter2D(Collision2D other)
    {
        // Sparks move to the first contact point; with no contacts, only the hit is counted.
        if (Sparks != null && other.contacts.Length > 0)
        {
            Sparks.transform.position = other.contacts[0].point;
            Sparks.Play();
        }

        Hit();
    }

    /// <summary>
    /// Просчет текущего состояния и попадания
    /// </summary>
    private void Calc(int count)
    {
        // Example: Count 3 hit for 1 leaves 2, updates the text and flashes the shield. A hit for
        // 3 or more goes to the death branch.
        Count -= count;
        AudioManager.Instance.Play(NameSoundEnemyHit);
        //Если на нуле, пора умирать
        if (Count < 1)
        {
            if (canDie)
            {
                canDie = false;
                // The collider is made solid before death. coroutineDying then disables it until
                // the pooled object is reset.
                mCollider.isTrigger = false;
                AudioManager.Instance.Play(NameSoundEnemyDestroy);
                if (bonus != null)
                {
                    bonus.Drop(transform.position);
                    // Clearing the reference stops a later death of this pooled object from
                    // dropping the same bonus again.
                    bonus = null;
                }

                Spawner.Instance.EnemyDie();
                AchievementManager.UnlockAchievment(AchievmentType.Destroyer);
                Die();
            }
        }
        else
        {
            text.text = Count.ToString();
            // Only one flash runs at a time; hits during the 0.05 s flash update the number but do
            // not restart it.
            if (changeSprite == null)
            {
                changeSprite = StartCoroutine(ChangeSprite());
            }
        }
    }

    /// <summary>
    /// Включение триггера, чтоб быть на заднем фоне
    /// </summary>
    private void OnTriggerEnable()
    {
        mCollider.isTrigger = true;
    }

    private void OnTriggerDisable()
    {
        mCollider.isTrigger = false;
    }


    /// <summary>
    /// Корутина, что включает анимацию одного из квадратов
    /// </summary>
    private IEnumerator CoroutineAnimation()
    {
        // Restarts the state from normalized time 0.
        mAnimator.Play("Take 001", -1, 0);
        yield return new WaitForSeconds(Random.Range(AnimMinWaitTime, AnimMaxWaitTime));
        // Clearing the handle lets Update start the next cycle, so by default the clip replays
        // after a random 7 to 15 seconds.
        mCoroutineAnimation = null;
    }

    /// <summary>
    /// Корутина смены цвета при попадании
    /// </summary>
    private IEnumerator ChangeSprite()
    {
        if (mShieldLight != null)
        {
            mShieldLight.sharedMaterial = HitMat;
        }

        if (mShieldSkin != null)
        {
            mShieldSkin.sharedMaterial = HitMat;
        }

        // The hit material shows for 0.05 s before CurMat is put back; CurMat may be the special
        // or the double material.
        yield return new WaitForSeconds(0.05f);
        if (mShieldLight != null)
        {
            mShieldLight.sharedMaterial = CurMat;
        }

        if (mShieldSkin != null)
        {
            mShieldSkin.sharedMaterial = CurMat;
        }

        changeSprite = null;
    }

    private IEnumerator coroutineDying()
    {
        // Stops MovedUp from reporting while the dying enemy is still on the field.
        canCallGameOver = false;
        float time = 1;
        mCollider.enabled = false;
        mSign.enabled = false;
        if (mShieldLight != null)
        {
            mShieldLight.enabled = false;
        }

        if (mShieldSkin != null)
        {
            mShieldSkin.enabled = false;
        }

        textObject.SetActive(false);
        if (ExplodeParticle != null)
        {
            if (!ExplodeParticle.isPlaying)
            {
                ExplodeParticle.Play();
            }
            else
            {
                ExplodeParticle.Stop();
                ExplodeParticle.Play();
            }
        }

        // time falls from 1 at 2 per second, so the dissolve takes about half a second; at 60 fps
        // it drops about 0.033 a frame over roughly 30 frames.
        while (time > 0)
        {
            yield return new WaitForEndOfFrame();
            mMesh.material.SetFloat("_DissolvePower", time);
            time -= 2 * Time.deltaTime;
        }

        if (ExplodeParticle != null)
        {
            // Waits for the explosion particles to finish before the visuals are restored.
            yield return new WaitWhile(() => ExplodeParticle.isPlaying);
        }

        if (mShieldLight != null)
        {
            mShieldLight.sharedMaterial = CommonMat;
        }

        if (mShieldSkin != null)
        {
            mShieldSkin.sharedMaterial = CommonMat;
        }

        // Puts every visual and flag back to its spawn state, because the pool reuses this same
        // object after Despawn.
        CurMat = CommonMat;
        RowNum = 1;
        ColNum = 0;
        mMesh.material.SetFloat("_DissolvePower", 1);
        mCollider.enabled = true;
        mSign.enabled = true;
        if (mShieldLight != null)
        {
            mShieldLight.enabled = true;
        }

        if (mShieldSkin != null)
        {
            mShieldSkin.enabled = true;
        }

        mSign.material.color = CommonSignColor;
        text.color = CommonTextColor;
        textObject.SetActive(true);
        mCoroutineAnimation = null;
        canDie = true;
        canCallGameOver = true;
        // Despawn comes last, so the object is fully reset before the pool can hand it out again.
        EZ_PoolManager.Despawn(transform);
    }
}
