/*
 * Aims and fires the player's launcher, draws its trajectories, and slides it sideways to where
 * the first ball of a turn dies. A turn runs ReadyToGo (applies any pending drone, splits the shot
 * count across up to three barrels, shows preview balls), then Rotate each aiming frame, then Run,
 * which starts coroutineLaunch. BallDie counts live balls back down and, when none remain, asks
 * the game controller for the next turn. Fields such as Single, ballsToLaunch, ballsInGun and
 * isLaunchingEnd carry state between these calls, and move waits on isLaunchingEnd so the gun
 * never slides while still firing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EZ_Pooling;
using DG.Tweening;
using UnityEngine.Analytics;

public class Gun : MonoBehaviour
{
    [Header("Speed Settings")]
    public float MaxHideLineLevel = 50;
    /// <summary>
    /// Number of fixed-update steps coroutineLaunch waits before each wave of shots.
    /// </summary>
    public int LaunchDelayStart = 50;
    /// <summary>
    /// Rotate clamps the aim angle to plus or minus this many degrees.
    /// </summary>
    public float AngleLimit = 90;

    [SerializeField] MeshRenderer ReadyLight;
    [SerializeField] MeshRenderer SignLight;

    public Transform standartDrones;
    /// <summary>
    /// Index 0 is the centre gun, 1 the left gun and 2 the right gun, matching the indices of
    /// ballsInGun and the distribution arrays.
    /// </summary>
    [SerializeField] Transform LaunchPoint1, LaunchPoint2, LaunchPoint3;
    [SerializeField] TextMesh ballsAmount;
    public Transform gunObject;
    [SerializeField] Transform leftGun, rightGun;
    [SerializeField] Transform leftImpr, rightImpr;
    [SerializeField] Transform VisibleGunObject;
    [HideInInspector]public bool IsMoving;
    public float SpeedX = 0.01f;
    public float XposLimit = 2.2f;
    public AnimationCurve curve;
    public float SpeedRotation = 5;
    /// <summary>
    /// Balls still alive this turn: set by Run, raised for each separator ball, lowered by BallDie.
    /// </summary>
    [HideInInspector]public int ballsInMoving;
    /// <summary>
    /// Preview balls parented to the launch points and shown between turns.
    /// </summary>
    private GameObject visibleBallGun1, visibleBallGun2, visibleBallGun3;

    public BallObject Balls;
    [HideInInspector] public int BallsCount = 1;
    Color StartBlinkColor;
    public Color BlinkColor = Color.blue;
    TrajectoryDrawer td;
    TrajectoryDrawer tdleft;
    TrajectoryDrawer tdright;
    bool isLaunchingEnd = true;
    /// <summary>
    /// True while only the centre barrel fires; ImprovedGun clears it to enable the side barrels.
    /// </summary>
    bool Single = true;
    bool isFirstBall = true;
    /// <summary>
    /// How many consecutive balls one barrel receives before the next barrel takes over: 3 for
    /// TRIPPLE, 2 for PAIRED, otherwise 1.
    /// </summary>
    int changeGunEveryBalls = 1;
    int ballsToLaunch;
    bool isHitIncreased;
    /// <summary>
    /// Copied from isHitIncreased in Run, so toggling the bonus mid-launch does not change balls of
    /// the current volley.
    /// </summary>
    bool isBallUpgraded = false;

    /// <summary>
    /// Per-barrel counts from the last ReadyToGo, used to decide which side previews and side
    /// trajectories appear.
    /// </summary>
    int[] ballsInGun = new int[3];

    Coroutine launcher;
    Coroutine readyVisible;
    /// <summary>
    /// Set after a separator ball so the following ball gets the drone's own view without counting
    /// down the every counter.
    /// </summary>
    bool nextBallSep = false;
    bool isFakeBallVisible = false;

    Vector2 rightHandCloseState;
    Vector2 leftHandCloseState;
    Vector2 rightHandOpenState;
    Vector2 leftHandOpenState;

    private string NameSoundGunLaunch = "GunLaunch";

    /// <summary>
    /// Lowest aiming power Rotate allows once the level-based cut applies and power is nonzero.
    /// </summary>
    public float MaxClampPower = 0.1f;

    void Awake ()
    {
        // Caches the three trajectory drawers and records the side pieces' closed positions; open
        // positions sit 0.5 units outward, right piece +x and left piece −x.
        td = gunObject.GetComponentInChildren<TrajectoryDrawer>();
        tdleft = leftGun.GetComponentInChildren<TrajectoryDrawer>();
        tdright = rightGun.GetComponentInChildren<TrajectoryDrawer>();
        rightHandCloseState = rightImpr.localPosition;
        leftHandCloseState = leftImpr.localPosition;
        rightHandOpenState = new Vector2(rightHandCloseState.x + 0.5f, rightHandCloseState.y);
        leftHandOpenState = new Vector2(leftHandCloseState.x - 0.5f, leftHandCloseState.y);
        // coroutineReady fades the lights between this starting colour and BlinkColor.
        StartBlinkColor = SignLight.material.color;
    }

    void OnGameRestart ()
    {
        // Hides the side previews, clears the live-ball count and stops any launch; isLaunchingEnd
        // is set first so the move back to x = 0 starts at once instead of waiting.
        visibleBallGun2.SetActive(false);
        visibleBallGun3.SetActive(false);

        ballsInMoving = 0;
        isLaunchingEnd = true;
        if (launcher != null)
            StopCoroutine(launcher);

        StartCoroutine(move(new Vector2(0f, transform.position.y)));

        ReadyVisible();
    }


    //
    // Stadard behavior methods
    //
    #region

    private void Start ()
    {
    }

    private void OnEnable ()
    {
        // Subscribing here and unsubscribing in OnDisable keeps a disabled gun from reacting to
        // restarts.
        EventManager.OnGameRestart += OnGameRestart;
    }

    private void OnDisable ()
    {
        EventManager.OnGameRestart -= OnGameRestart;
    }

    #endregion


    //
    // Settings methods
    //
    #region

    public void SetDrone (BallObject ball)
    {
        // Replaces the drone at once, unlike SelectDrone, which defers the change to the next
        // ReadyToGo.
        Balls = ball;

        if (visibleBallGun1 != null) Destroy(visibleBallGun1);
        if (visibleBallGun2 != null) Destroy(visibleBallGun2);
        if (visibleBallGun3 != null) Destroy(visibleBallGun3);

        visibleBallGun1 = EZ_PoolManager.Spawn(ball.BallView, LaunchPoint1.position, Quaternion.identity).gameObject;
        visibleBallGun1.transform.parent = LaunchPoint1;

        // Side previews use the drone's own view only for PAIRED, TRIPPLE, STANDART, SIZERL and
        // SIZERS; every other type shows standartDrones on the side barrels.
        Transform visual = ball.BallView;
        if (ball.Type != BallType.Type.PAIRED &&
            ball.Type != BallType.Type.TRIPPLE &&
            ball.Type != BallType.Type.STANDART &&
            ball.Type != BallType.Type.SIZERL &&
            ball.Type != BallType.Type.SIZERS)
            visual = standartDrones;

        visibleBallGun2 = EZ_PoolManager.Spawn(visual, LaunchPoint2.position, Quaternion.identity).gameObject;
        visibleBallGun2.transform.parent = LaunchPoint2;

        visibleBallGun3 = EZ_PoolManager.Spawn(visual, LaunchPoint3.position, Quaternion.identity).gameObject;
        visibleBallGun3.transform.parent = LaunchPoint3;

        // Preview scale follows the drone type: SIZERS small, SIZERL large, anything else normal.
        switch (ball.Type)
        { 
            case BallType.Type.SIZERS:
                visibleBallGun1.transform.localScale = SuperManager.Instance.GameController.SmallScale;
                visibleBallGun2.transform.localScale = SuperManager.Instance.GameController.SmallScale;
                visibleBallGun3.transform.localScale = SuperManager.Instance.GameController.SmallScale;
                break;
            case BallType.Type.SIZERL:
                visibleBallGun1.transform.localScale = SuperManager.Instance.GameController.LargeScale;
                visibleBallGun2.transform.localScale = SuperManager.Instance.GameController.LargeScale;
                visibleBallGun3.transform.localScale = SuperManager.Instance.GameController.LargeScale;
                break;
            default:
                visibleBallGun1.transform.localScale = SuperManager.Instance.GameController.NormalScale;
                visibleBallGun2.transform.localScale = SuperManager.Instance.GameController.NormalScale;
                visibleBallGun3.transform.localScale = SuperManager.Instance.GameController.NormalScale;
                break;
        }

        visibleBallGun1.GetComponent<Drone>().RunPlayback();
        visibleBallGun2.GetComponent<Drone>().RunPlayback();
        visibleBallGun3.GetComponent<Drone>().RunPlayback();
        // Previews start hidden with the flag cleared, so the next ReadyToGo shows them again.
        isFakeBallVisible = false;
        visibleBallGun1.SetActive(false);
        visibleBallGun2.SetActive(false);
        visibleBallGun3.SetActive(false);

        td.SetBall();
    }

    public void SwitchTrajectory (bool isEnable)
    {
        td.IsImproved = isEnable;
    }

    public void ImprovedGun (bool isEnable)
    {
        // Only records the mode; the side pieces move when SwitchTripple runs.
        Single = !isEnable;
    }

    public void SwitchTripple ()
    {
        // Opens the side pieces when side barrels are enabled and closes them otherwise;
        // coroutineLaunch also calls this after firing to resync them.
        if (Single)
            StartCoroutine(MoveHands(false));
        else
            StartCoroutine(MoveHands(true));
    }

    public void SwitchHitIncrease (bool isEnable)
    {
        isHitIncreased = isEnable;
    }

    #endregion


    //
    // Player interactions methods
    //
    #region

    public void Rotate (float degree, float power)
    {
        float curPower = power;
        // Unless a GUNUPGRADE or TRAJECTORY bonus is active, power shrinks linearly with level:
        // power 1, level 40, MaxHideLineLevel 50 gives 0.2; level 60 gives −0.2, which the clamp
        // raises to MaxClampPower.
        if (!BonusBar.Instance.IsActive(DropDownObjectType.GUNUPGRADE) &&
            !BonusBar.Instance.IsActive(DropDownObjectType.TRAJECTORY))
        {
            curPower = power - 
                       power * GameState.Level / 
                       MaxHideLineLevel;

            // Zero power skips the clamp and stays zero.
            if (power != 0)
                curPower = Mathf.Clamp(curPower, MaxClampPower, 1);
        }
            

        degree = Mathf.Clamp(degree, -AngleLimit, AngleLimit);
		// Each call moves only part of the way toward the target angle (deltaTime ×
		// SpeedRotation), so this is meant to run every frame while aiming.
		gunObject.rotation = Quaternion.Lerp(gunObject.transform.rotation, Quaternion.Euler(0f, 0f, degree), Time.deltaTime * SpeedRotation);
		VisibleGunObject.rotation = Quaternion.Lerp(gunObject.transform.rotation, Quaternion.Euler(0f, 0f, degree), Time.deltaTime * SpeedRotation);

        // The centre trajectory's hit point becomes the shared target for both side guns.
        Vector2 hitPoint = td.Draw(curPower,  Balls.Size);
        
        Vector3 target = hitPoint;
		Vector3 relativevector = target - leftGun.transform.position;    
		Vector3 rightrelativevector = target - rightGun.transform.position;    
		// The negated atan2(dx, dy) is the Z rotation that points a gun's up axis at the target:
		// straight above gives 0°, directly to the right gives −90°.
		float angle = -Mathf.Atan2(relativevector.x, relativevector.y) * Mathf.Rad2Deg;
		float rightangle = -Mathf.Atan2(rightrelativevector.x, rightrelativevector.y) * Mathf.Rad2Deg;

		leftGun.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		rightGun.rotation = Quaternion.AngleAxis(rightangle, Vector3.forward);

        // Side trajectories show only with side barrels on and only for barrels that received
        // balls.
        if (!Single)
        {
            if (ballsInGun[1] > 0) tdleft.Draw(hitPoint);
            if (ballsInGun[2] > 0) tdright.Draw(hitPoint);
        }
    }

    public void Run ()
    {
        isBallUpgraded = isHitIncreased;

        EventManager.TriggerOnWait();

        isLaunchingEnd = false;
        // Starts the live count at BallsCount; separator balls fired later add to it.
        ballsInMoving = BallsCount;
        isFirstBall = true;
        changeGunEveryBalls = 1;

        if (Balls.Type == BallType.Type.TRIPPLE) changeGunEveryBalls = 3;
        if (Balls.Type == BallType.Type.PAIRED) changeGunEveryBalls = 2;
        // DistribBalls reads ballsToLaunch, which ReadyToGo sets, so ReadyToGo must come before
        // Run; the coroutine consumes this fresh array and leaves ballsInGun untouched.
        int[] balls = DistribBalls(changeGunEveryBalls);

        launcher = StartCoroutine(coroutineLaunch(balls));

        SuperManager.Instance.GameController.ResetBonuses();

        isFakeBallVisible = false;
        // Previews hide because real balls now fire from the launch points.
        visibleBallGun1.SetActive(false);
        visibleBallGun2.SetActive(false);
        visibleBallGun3.SetActive(false);
    }

    public void Move (Transform ball)
    {
        // Slides the gun to the ball's x, clamped to XposLimit, after any launch in progress ends.
        StartCoroutine(move(ball.position));
    }

    public void BallDie (Transform ball)
    {
        ballsInMoving--;

        // Only the first ball to die in a turn decides where the gun moves next.
        if (isFirstBall)
        {
            Move(ball);
            isFirstBall = false;
        }

        if(ballsInMoving <= 0)
        {
            // The ready event fires only if the game is still in WAIT; NextTurn runs whenever the
            // last ball is gone.
            if (GameState.Status == GameState.State.WAIT) EventManager.TriggerOnReady(); 
            
            SuperManager.Instance.GameController.NextTurn();
        }

        ball.GetComponent<Ball>().MoveAndDie();
    }

    public void ReadyToGo ()
    {
        // A pending drone is applied first so the barrel split and previews use the new drone's
        // type.
        ChangeDrone();

        ballsToLaunch = BallsCount;
        changeGunEveryBalls = 1;
        if (Balls.Type == BallType.Type.TRIPPLE) changeGunEveryBalls = 3;
        if (Balls.Type == BallType.Type.PAIRED) changeGunEveryBalls = 2;
        ballsInGun = DistribBalls(changeGunEveryBalls);
        // Previews are shown once per turn; SetDrone, ChangeDrone and Run clear the flag.
        if (!isFakeBallVisible)
        {
            StartCoroutine(ShowFakeBall(visibleBallGun1.transform, LaunchPoint1));
            isFakeBallVisible = true;

            if (!Single)
            {
                if (ballsInGun[1] > 0) StartCoroutine(ShowFakeBall(visibleBallGun2.transform, LaunchPoint2));
                if (ballsInGun[2] > 0) StartCoroutine(ShowFakeBall(visibleBallGun3.transform, LaunchPoint3));
            }
        }
        UpdateBallsAmount(BallsCount);
    }

    #endregion


    //
    // Interactions Methods for Ball Select Menu
    //
    #region
    BallObject newBalls;

    public void SelectDrone (BallObject balls)
    {
        newBalls = balls;
    }

    void ChangeDrone ()
    {
        // Nothing pending leaves the current drone in place.
        if (newBalls == null) return;

        Balls = newBalls;
        string eventName = "SelectedDrone";
        Dictionary<string, object> eventParameters = new Dictionary<string, object>
        {
            { "drone", newBalls.Name }
        };
        // Reports the chosen drone's name to Unity Analytics.
        Analytics.CustomEvent(eventName, eventParameters);

        if (visibleBallGun1 != null) Destroy(visibleBallGun1);
        if (visibleBallGun2 != null) Destroy(visibleBallGun2);
        if (visibleBallGun3 != null) Destroy(visibleBallGun3);

        visibleBallGun1 = EZ_PoolManager.Spawn(newBalls.BallView, LaunchPoint1.position, Quaternion.identity).gameObject;
        visibleBallGun1.transform.parent = LaunchPoint1;

        Transform visual = newBalls.BallView;
        if (newBalls.Type != BallType.Type.PAIRED &&
            newBalls.Type != BallType.Type.TRIPPLE &&
            newBalls.Type != BallType.Type.STANDART &&
            newBalls.Type != BallType.Type.SIZERL &&
            newBalls.Type != BallType.Type.SIZERS)
            visual = standartDrones;

        visibleBallGun2 = EZ_PoolManager.Spawn(visual, LaunchPoint2.position, Quaternion.identity).gameObject;
        visibleBallGun2.transform.parent = LaunchPoint2;

        visibleBallGun3 = EZ_PoolManager.Spawn(visual, LaunchPoint3.position, Quaternion.identity).gameObject;
        visibleBallGun3.transform.parent = LaunchPoint3;

        // Balls equals newBalls at this point, so scaling follows the new drone exactly as
        // SetDrone does.
        switch (Balls.Type)
        {
            case BallType.Type.SIZERS:
                visibleBallGun1.transform.localScale = SuperManager.Instance.GameController.SmallScale;
                visibleBallGun2.transform.localScale = SuperManager.Instance.GameController.SmallScale;
                visibleBallGun3.transform.localScale = SuperManager.Instance.GameController.SmallScale;
                break;
            case BallType.Type.SIZERL:
                visibleBallGun1.transform.localScale = SuperManager.Instance.GameController.LargeScale;
                visibleBallGun2.transform.localScale = SuperManager.Instance.GameController.LargeScale;
                visibleBallGun3.transform.localScale = SuperManager.Instance.GameController.LargeScale;
                break;
            default:
                visibleBallGun1.transform.localScale = SuperManager.Instance.GameController.NormalScale;
                visibleBallGun2.transform.localScale = SuperManager.Instance.GameController.NormalScale;
                visibleBallGun3.transform.localScale = SuperManager.Instance.GameController.NormalScale;
                break;
        }

        visibleBallGun1.GetComponent<Drone>().RunPlayback();
        visibleBallGun2.GetComponent<Drone>().RunPlayback();
        visibleBallGun3.GetComponent<Drone>().RunPlayback();

        // Clearing the selection makes it apply once only.
        newBalls = null;
        isFakeBallVisible = false;
        visibleBallGun1.SetActive(false);
        visibleBallGun2.SetActive(false);
        visibleBallGun3.SetActive(false);

        td.SetBall();
    }
    #endregion


    //
    // Gun State methods
    //
    #region

    public void ReadyVisible ()
    {
        // Stopping the previous coroutine keeps a single coroutine driving the lights.
        if (readyVisible != null)
            StopCoroutine(readyVisible);
        readyVisible = StartCoroutine(coroutineReady(true));
    }

    public void NotReadyVisible ()
    {
        if (readyVisible != null)
            StopCoroutine(readyVisible);
        readyVisible = StartCoroutine(coroutineReady(false));
    }

    #endregion


    //
    // Work methods
    //
    #region

    int[] DistribBalls (int every)
    {
        // Single mode puts every ball in barrel 0. Otherwise barrels fill in groups of every,
        // cycling 0→1→2: 5 balls with every 2 give [2,2,1], 7 with every 3 give [3,3,1], and 5
        // with every 1 give [2,2,1]. Zero balls give all zeros.
        int balls = ballsToLaunch;
        int[] ballsGun = new int[3];


		ballsGun[0] = 0;
		ballsGun[1] = 0;
        ballsGun[2] = 0;
        int gun = 0;
        while (balls > 0)
        {
            if (!Single)
            {
                for (int i = 0; i < every; i++)
                {
                    ballsGun[gun]++;
                    balls--;
                    // Stops mid-group once the last ball is placed; the barrel index still
                    // advances, but the outer loop then ends.
                    if (balls == 0) break;
                }
                gun++;
                gun = gun > 2 ? 0 : gun;
            }
            else
            {
                ballsGun[0]++;
                balls--;
            }
        }

        return ballsGun;
    }

    void UpdateBallsAmount (int count)
    {
        ballsAmount.text = count.ToString();
    }

    void StopReadyVisible()
    {
        if (readyVisible != null)
            StopCoroutine(readyVisible);
        // Ends the blinking and leaves the ready light fixed on BlinkColor.
        ReadyLight.material.color = BlinkColor;
    }

    #endregion


    //
    // Coroutines methods
    //
    #region

    IEnumerator coroutineFeedback ()
    {
        // Recoil: the visible gun dips 0.02 units against its up axis in 0.05 s, then returns in
        // 0.01 s; clearing feedback at the end allows the next wave to start another.
        Tween tw = VisibleGunObject.DOLocalMove(VisibleGunObject.up * -0.02f, 0.05f).SetEase(Ease.InOutExpo);
        yield return tw.WaitForCompletion();

        tw = VisibleGunObject.DOLocalMove(Vector3.zero, 0.01f);
        yield return tw.WaitForCompletion();

        feedback = null;
    }

    Coroutine feedback;
    IEnumerator coroutineLaunch (int[] balls)
    {   
        StopReadyVisible();

        Ball[] lastball = new Ball[3];
        // Counts down balls since the last special ball: with Every 3 the pattern is one ball in
        // the drone's view with SetSpec, then two in standartDrones, then it resets to 3.
        int every = Balls.Every;

        // Position of each barrel's next ball within its group of changeGunEveryBalls; balls after
        // the first in a group get SetLead to that barrel's previous ball, so with groups of 3
        // ball 2 follows ball 1 and ball 3 follows ball 2.
        int[] ballsToSwitch = new int[3];

        // Shots still to fire, shown on the counter; separator balls raise it.
        int ballsCount = ballsToLaunch;
        while (ballsCount > 0)
        {
            int run = 0;
            // Each wave waits LaunchDelayStart fixed steps and then fires at most one ball per
            // barrel.
            while (run < LaunchDelayStart)
            {
                yield return new WaitForFixedUpdate();
                run++;
            }

            for (int i = 0; i < 3; i++)
            {
                // A recoil starts only when none is running.
                if (feedback == null) feedback = StartCoroutine(coroutineFeedback());

                int inc = 1;

                // An empty barrel is skipped in this wave.
                if (balls[i] <= 0) continue;
                balls[i]--;

                // Create Ball
                Transform ballObj = SuperManager.Instance.Pool.GetEnemy(ObjectType.BALL);
                Ball ballScript = ballObj.GetComponent<Ball>();

                if (isBallUpgraded) ballScript.IncreasedHit = true;

                if (every == 0) every = Balls.Every;

                Transform visual = null;
                if (every == Balls.Every)
                {
                    visual = EZ_PoolManager.Spawn(Balls.BallView, Vector2.zero, Quaternion.identity);
                }
                else if (nextBallSep)
                {
                    nextBallSep = false;
                    inc = 0;
                    visual = EZ_PoolManager.Spawn(Balls.BallView, Vector2.zero, Quaternion.identity);
                }
                else
                {
                    visual = EZ_PoolManager.Spawn(standartDrones, Vector2.zero, Quaternion.identity);
                }
                if (Balls.IsBonused) ballScript.IsHateBlackHole = true;

                visual.localPosition = Vector3.zero;
                visual.transform.position = new Vector3(visual.position.x, visual.position.y, -1f); 

                // Scale is copied from the view before parenting, so size-changing drones get
                // matching ball bodies.
                ballObj.transform.localScale = visual.transform.localScale;
                visual.parent = ballObj;

                ballScript.SetView(visual);
                if (every == Balls.Every)
                {
                    ballScript.SetSpec(Balls.Type);
                }
                every -= inc;

                // A separator adds one extra shot to this barrel, to the remaining total and to
                // the live count, so firing continues past the original count.
                if (ballScript.IsSeporator)
                {
                    ballsCount++;
                    ballsInMoving++;
                    balls[i]++;
                    nextBallSep = true;
                }

                if (ballsToSwitch[i] != 0) ballScript.SetLead(lastball[i]);
                lastball[i] = ballScript;
                ballsToSwitch[i]++;
                ballsToSwitch[i] = ballsToSwitch[i] >= changeGunEveryBalls ? 0 : ballsToSwitch[i];

                Vector3 pos = Vector3.zero;
                // Each ball starts at its barrel's launch point and flies along that barrel's up
                // axis.
                switch (i)
                {
                    case 0:
                        pos = LaunchPoint1.position;
                        ballScript.SetDirection(gunObject.up);
                        break;
                    case 1:
                        pos = LaunchPoint2.position;
                        ballScript.SetDirection(leftGun.up);
                        break;
                    case 2:
                        pos = LaunchPoint3.position;
                        ballScript.SetDirection(rightGun.up);
                        break;
                }
                pos.z = -1f;
               ballObj.position = pos;

                ballsCount--;

                UpdateBallsAmount(ballsCount);
            }
            // The launch sound plays once per wave, not once per ball.
            AudioManager.Instance.Play(NameSoundGunLaunch);
        }

        // Afterwards the side pieces resync and the gun straightens. Only then does isLaunchingEnd
        // release any waiting move coroutine, and the lights switch to not-ready.
        SwitchTripple();
        yield return StartCoroutine(returnHead());

        isLaunchingEnd = true;
        NotReadyVisible();
    }

    IEnumerator ShowFakeBall (Transform ball, Transform point)
    {
        ball.gameObject.SetActive(true);
        // Starts 0.4 units below the gun and eases toward the launch point; lerping from the
        // current position with a growing t slows the approach, which lasts about 0.5 s.
        Vector3 pos = transform.position;
        pos.y -= 0.4f;
        ball.transform.position = pos;

        float time = 0;
        Vector3 curPos = ball.transform.position;
        while (time < 1)
        {
            yield return new WaitForEndOfFrame();
            try
            {
                curPos = ball.transform.position;
                time += Time.deltaTime * 2;
                ball.transform.position = Vector2.Lerp(curPos, point.position, time);
            }
            catch
            {
                // If touching either transform throws, the animation simply stops.
                yield break;
            }
        }
    }

    IEnumerator returnHead ()
    {
        // Unity compares quaternions with a tolerance, so the easing eventually counts as identity
        // and the loop ends.
        while (gunObject.rotation != Quaternion.identity)
        {
            yield return new WaitForFixedUpdate();
            gunObject.rotation = Quaternion.Lerp(gunObject.transform.rotation, Quaternion.identity, Time.deltaTime * SpeedRotation);
            VisibleGunObject.rotation = Quaternion.Lerp(gunObject.transform.rotation, Quaternion.identity, Time.deltaTime * SpeedRotation);
        }
    }

    IEnumerator move (Vector3 pos)
    {
        // Waits while a launch is in progress.
        while (!isLaunchingEnd)
            yield return new WaitForSeconds(Time.deltaTime);

        Vector3 myPos = transform.position;
        pos.x = Mathf.Clamp(pos.x, -XposLimit, XposLimit);

        float time = 0f;
        IsMoving = true;
        while (time < 1f)
        {
            yield return new WaitForEndOfFrame();
            // The curve reshapes progress, which rises by SpeedX per second, so the slide lasts
            // about 1/SpeedX seconds; only x changes.
            float t = curve.Evaluate(time);
            float x = Mathf.Lerp(myPos.x, pos.x, t);

            time += SpeedX * Time.deltaTime;
            Vector3 newPos = transform.position;
            newPos.x = x;

            transform.position = newPos;
        }
        IsMoving = false;
    }

    IEnumerator MoveHands (bool ToOpen)
    {
        // Linear slide over about 0.2 s (5 × deltaTime per frame), then a final snap to the exact
        // target.
        Vector2 leftPos = leftImpr.localPosition;
        Vector2 rightPos = rightImpr.localPosition;

        Vector2 leftNeedPos;
        Vector2 rightNeedPos;
        if (ToOpen)
        {
            leftNeedPos = leftHandOpenState;
            rightNeedPos = rightHandOpenState;
        }
        else
        {
            leftNeedPos = leftHandCloseState;
            rightNeedPos = rightHandCloseState;
        }

        float time = 0;
        while (time < 1)
        {
            yield return new WaitForEndOfFrame();

            leftImpr.localPosition = Vector2.Lerp(leftPos, leftNeedPos, time);
            rightImpr.localPosition = Vector2.Lerp(rightPos, rightNeedPos, time);


            time += 5 * Time.deltaTime;
        }

        time = 1;

        leftImpr.localPosition = Vector2.Lerp(leftPos, leftNeedPos, time);
        rightImpr.localPosition = Vector2.Lerp(rightPos, rightNeedPos, time);
    }

    IEnumerator coroutineReady (bool isReady)
    {
        // A 0.2 s fade: not-ready sends SignLight to BlinkColor and ReadyLight to the start
        // colour; ready does the reverse.
        float time = 0;
        while (time <= 1)
        {
            yield return new WaitForEndOfFrame();
            time += 5 * Time.deltaTime;
            if (!isReady)
            {
                SignLight.material.color = Color.Lerp(StartBlinkColor, BlinkColor, time);
                ReadyLight.material.color = Color.Lerp(BlinkColor, StartBlinkColor, time);
            }
            else
            {
                SignLight.material.color = Color.Lerp(BlinkColor, StartBlinkColor, time);
                ReadyLight.material.color = Color.Lerp(StartBlinkColor, BlinkColor, time);
            }
        }

        if (isReady)
        {
            // When ready, ReadyLight blinks every half second until another call stops this
            // coroutine.
            while (true)
            {
                yield return new WaitForSeconds(.5f);
                ReadyLight.material.color = BlinkColor;
                yield return new WaitForSeconds(.5f);
                ReadyLight.material.color = StartBlinkColor;
            }
        }
    }
    #endregion
}
