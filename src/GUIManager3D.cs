/*
 * Runs the 3D game's menus and overlays. It reacts to button clicks, the Escape key and game
 * events by moving GameState.MenuStatus between gameplay, pause, game over and overlays such as
 * the dock, info, purchase, achievement, daily reward and boss drop panels. Background fades use
 * DOTween with SetUpdate(true), so they run on unscaled time while the game is paused. Each
 * opening handler saves the current status in lastMenuState before switching, and
 * OnBackToMenuClick reads it to return to either pause or game over. CanPushOnlyBack keeps a
 * second overlay from opening over the first, and CanPush holds back navigation for two seconds
 * after start or a boss defeat. The class also animates the score and coin counters and shows a
 * hidden animation after a set sequence of game overs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using UnityEngine.Analytics;

public class GUIManager3D : GUIManager
{
    public Camera GameplayCam;
    public Light DirectionalLight;

    /// <summary>
    /// Name of the clip that AudioManager.PlayAudio plays on almost every button press.
    /// </summary>
    [SerializeField] private string NamePushButton = "ButtonPushCommon";
    [SerializeField] private GUIDroneControll Drone;
    [SerializeField] private MeshRenderer BackgroundImage;
    [SerializeField] private MeshRenderer DockBack;

    [SerializeField] private GameObject PauseButton;
    [SerializeField] private GameObject BackToMenuButton;

    [SerializeField] private CapsulesWindow BossDropPanel;

    [SerializeField] private InformationPanel InAppPAnel;
    [SerializeField] private InformationPanel Info;

    [SerializeField] private MenuMover Star;

    [SerializeField] private Transform FieldEmpty;

    [SerializeField] private Transform Boss;
    [SerializeField] private Transform Menu;
    [SerializeField] private Transform Daily;
    [SerializeField] private Transform Achieve;
    [SerializeField] private Transform Dock;
    [SerializeField] private Transform AddCoins;
    [SerializeField] private Text CostCheckpoint;
    [SerializeField] private Text LevelCheckpoint;
    /// <summary>
    /// Start and BossDefeated set this false and restart it after two real seconds, and
    /// DailyRewardOpen sets it false. While it is false, OnPauseButtonClick and OnBackToMenuClick
    /// do nothing.
    /// </summary>
    public bool CanPush = true;
    /// <summary>
    /// Handlers that open an overlay or start a game action set this true, and the other opening
    /// handlers skip while it is set. It is cleared when the overlay closes, on restart, or one
    /// second after continuing.
    /// </summary>
    public bool CanPushOnlyBack = false;

    private string NameGameOver = "GameOver";
    private string NameClearField = "RewardClearField";

    public GameObject Best;
    public GameObject Egg;

    [SerializeField] private Transform CheckPoint;

    /// <summary>
    /// OnPauseButtonClick runs only while this is true and clears it when it pauses.
    /// </summary>
    public bool CanCall = true;
    /// <summary>
    /// If this or DockBackForbiden is true, OnBackToMenuClick returns at once, so Escape cannot
    /// close an overlay either.
    /// </summary>
    public bool IsNonClosable = false;

    private Coroutine BackgroundCoroutine;

    /// <summary>
    /// Status held just before the most recent switch. The back handler compares it with
    /// MAINMENU_GAMEOVER to decide where a closed overlay returns.
    /// </summary>
    private GameState.MenuState lastMenuState;

    public Color CoinsAddColor = Color.green;
    public Color CoinsOddColor = Color.red;

    public Image BlackBack;
    public Color BlackBackColor;

    [Space(10)]
    public MeshRenderer BackMenu;
    public MeshRenderer BackGameplay;

    public Material[] MaterialsMenu;
    public Material[] MaterialsGameplay;

    public InformationPanel Tutorial;

    /// <summary>
    /// Buys the consumable product at index 0. The four handlers below differ only in the index,
    /// and each index must exist in ConsumableProducts.
    /// </summary>
    public void OnBuyClick0()
    {
        IAPManager.Instance.BuyProductID(IAPManager.Instance.ConsumableProducts[0]);
        AudioManager.PlayAudio(NamePushButton);
    }

    public void OnBuyClick1()
    {
        IAPManager.Instance.BuyProductID(IAPManager.Instance.ConsumableProducts[1]);
        AudioManager.PlayAudio(NamePushButton);
    }

    public void OnBuyClick2()
    {
        IAPManager.Instance.BuyProductID(IAPManager.Instance.ConsumableProducts[2]);
        AudioManager.PlayAudio(NamePushButton);
    }

    public void OnBuyClick3()
    {
        IAPManager.Instance.BuyProductID(IAPManager.Instance.ConsumableProducts[3]);
        AudioManager.PlayAudio(NamePushButton);
    }

    public void OnBuyClick4()
    {
        IAPManager.Instance.BuyProductID(IAPManager.Instance.ConsumableProducts[4]);
        AudioManager.PlayAudio(NamePushButton);
    }

    /// <summary>
    /// One random index n from [0, MaterialsMenu.Length) selects a material from both arrays, so
    /// the menu and gameplay backgrounds always come as a matching pair. Both arrays need at least
    /// one entry, and MaterialsGameplay must be at least as long as MaterialsMenu.
    /// </summary>
    private void ChooseScreen()
    {
        int n = UnityEngine.Random.Range(0, MaterialsMenu.Length);

        BackMenu.material = MaterialsMenu[n];
        BackGameplay.material = MaterialsGameplay[n];
    }

    /// <summary>
    /// Killing tweens first cancels a running HideBlackBack, so its OnComplete cannot deactivate
    /// the overlay after it has been shown again. The fade to BlackBackColor takes 0.5 s of
    /// unscaled time.
    /// </summary>
    public void ShowBlackBack()
    {
        BlackBack.DOKill();
        BlackBack.gameObject.SetActive(true);
        BlackBack.DOColor(BlackBackColor, 0.5f).SetUpdate(true);
    }

    /// <summary>
    /// Fades to BlackBackColor with alpha 0 and deactivates the object only when the fade
    /// completes.
    /// </summary>
    public void HideBlackBack()
    {
        BlackBack.DOKill();

        Color startColor = BlackBackColor;
        startColor.a = 0;
        BlackBack.DOColor(startColor, 0.5f).SetUpdate(true).OnComplete(()=> {
            BlackBack.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// These record game overs at levels 26, 34 and 49 reached in that order. OnGameOver advances
    /// and resets them.
    /// </summary>
    private bool overAt26, overAt34, overAt49;

    /// <summary>
    /// Hides the Best display and shows Egg in its place, then restarts the scroll of Egg's first
    /// child.
    /// </summary>
    private void RunEgg()
    {
        Best.SetActive(false);
        Egg.SetActive(true);

        Transform eggHolder = Egg.transform.GetChild(0);

        // Scrolls endlessly with a linear ease on unscaled time. StopEgg only hides the object, so
        // the tween keeps running until the next run replaces it.
        eggHolder.DOKill();
        eggHolder.DOLocalMoveX(-15, 10).SetUpdate(true).SetLoops(int.MaxValue).SetEase(Ease.Linear);
    }

    private void StopEgg()
    {
        Best.SetActive(true);
        Egg.SetActive(false);
    }

    /// <summary>
    /// Opens the purchase panel as a popup over whatever is showing and keeps two steps of history.
    /// For example, when called from DOCK with lastMenuState MAINMENU_PAUSE, PrelastMenuState
    /// becomes MAINMENU_PAUSE, lastMenuState becomes DOCK and the status becomes INAPPOPUP.
    /// Pressing back then restores DOCK and MAINMENU_PAUSE.
    /// </summary>
    public void OpenInApp()
    {
        ShowBlackBack();

        CanPushOnlyBack = true;

        InAppPAnel.Show(true, true);

        PrelastMenuState = lastMenuState;

        lastMenuState = GameState.MenuStatus;
        GameState.MenuStatus = GameState.MenuState.INAPPOPUP;

        PauseButton.SetActive(false);
        BackToMenuButton.SetActive(true);
    }

    /// <summary>
    /// Runs only when the game is not already paused. ShowMenu(true) sets MAINMENU_PAUSE again and
    /// starts the background fade before the controller pauses.
    /// </summary>
    public override void OnPauseButtonClick()
    {
        if (CanCall && CanPush && GameState.Status != GameState.State.PAUSED)
        {
            AudioManager.PlayAudio(NamePushButton);

            CanCall = false;

            lastMenuState = GameState.MenuStatus;
            GameState.MenuStatus = GameState.MenuState.MAINMENU_PAUSE;
            ShowMenu(true);
            SuperManager.Instance.GameController.Paused(true);
        }
    }

    /// <summary>
    /// Pauses the game and opens the drop panel. BackgroundImage fades to opaque over 1 s, and the
    /// gameplay camera turns off only once it is fully covered. CanPush blocks the back button for
    /// 2 s so the panel cannot be closed at once.
    /// </summary>
    public void BossDefeated()
    {
        CanPush = false;
        StartCoroutine(canPushing());

        lastMenuState = GameState.MenuStatus;
        GameState.MenuStatus = GameState.MenuState.BOSSDEFEAT;

        SuperManager.Instance.GameController.Paused(true);
        PauseButton.SetActive(false);
        BackToMenuButton.SetActive(true);
        BossDropPanel.Open();

        Color startColor = BackgroundImage.material.color;
        startColor.a = 1;
        BackgroundImage.material.DOColor(startColor, 1.0f).SetUpdate(true).OnComplete(()=> {
            GameplayCam.enabled = false;
        });
    }

    /// <summary>
    /// Sets the lock before RestartGame. OnGameRestart clears it again.
    /// </summary>
    public override void OnStartButtonClick()
    {
        if (!CanPushOnlyBack)
        {
            AudioManager.PlayAudio(NamePushButton);

            CanPushOnlyBack = true;

            lastMenuState = GameState.MenuStatus;
            GameState.MenuStatus = GameState.MenuState.GAMEPLAY;
            SuperManager.Instance.GameController.RestartGame();
        }
    }

    /// <summary>
    /// Runs only while paused. After resuming, the lock lasts one real second through
    /// unlockPushOnlyBack, so the opening handlers ignore clicks during the unpause.
    /// </summary>
    public void OnContinueClick()
    {
        if (!CanPushOnlyBack && GameState.Status == GameState.State.PAUSED)
        {
            CanPushOnlyBack = true;

            AudioManager.PlayAudio(NamePushButton);

            lastMenuState = GameState.MenuStatus;
            GameState.MenuStatus = GameState.MenuState.GAMEPLAY;
            StartCoroutine(unlockPushOnlyBack());
            SuperManager.Instance.GameController.Paused(false);
            HideMenu();
        }
    }

    /// <summary>
    /// Uses WaitForSecondsRealtime so the delay still runs when the time scale is zero.
    /// </summary>
    IEnumerator unlockPushOnlyBack()
    {
        yield return new WaitForSecondsRealtime(1.0f);
        CanPushOnlyBack = false;
    }

    /// <summary>
    /// Allowed only while GameState.InvokedSecondChance is false. The menu change happens later, in
    /// BeganSecondChance.
    /// </summary>
    public override void OnSecondChanceClick()
    {
        if (!CanPushOnlyBack && !GameState.InvokedSecondChance)
        {
            AudioManager.PlayAudio(NamePushButton);

            CanPushOnlyBack = true;

            SuperManager.Instance.GameController.SecondChance();
        }
    }

    /// <summary>
    /// Records the current status and then hides the menu. HideMenu sets GAMEPLAY again.
    /// </summary>
    public void BeganSecondChance()
    {
        lastMenuState = GameState.MenuStatus;
        GameState.MenuStatus = GameState.MenuState.GAMEPLAY;
        HideMenu();
    }

    public void RewardIndicator(string type)
    {
    }

    /// <summary>
    /// Opens the info overlay and hides the main drone and the side drones. Swaps the pause button
    /// for the back button so OnBackToMenuClick can close it.
    /// </summary>
    public void OnInfoButtonClick()
    {
        if (!CanPushOnlyBack)
        {
            AudioManager.PlayAudio(NamePushButton);

            CanPushOnlyBack = true;

            Info.Show(true, true);
            Drone.Hide();
            HideDrones();

            lastMenuState = GameState.MenuStatus;
            GameState.MenuStatus = GameState.MenuState.INFO;

            PauseButton.SetActive(false);
            BackToMenuButton.SetActive(true);
        }
    }

    /// <summary>
    /// DockBack fades in over 1 s and disables BackgroundImage when opaque. Every dock fade carries
    /// tween id 1, so DOTween.Kill(1) cancels an unfinished fade in either direction before the new
    /// one starts.
    /// </summary>
    public override void OnDockClick()
    {
        if (!CanPushOnlyBack)
        {
            AudioManager.PlayAudio(NamePushButton);

            CanPushOnlyBack = true;

            lastMenuState = GameState.MenuStatus;
            GameState.MenuStatus = GameState.MenuState.DOCK;

            Drone.Hide();

            HideDrones();

            SpaceDockManager.Instance.Open();

            PauseButton.SetActive(false);
            BackToMenuButton.SetActive(true);

            Color startColor = DockBack.material.color;
            startColor.a = 1;
            DOTween.Kill(1);
            DockBack.material.DOColor(startColor, 1.0f).SetUpdate(true).OnComplete(()=> {
                BackgroundImage.enabled = false;
            }).SetId(1);
        }
    }

    /// <summary>
    /// Does the same as OnDockClick without the click sound, and opens the dock in tutorial mode.
    /// It is reached from the tutorial window, which the first game over shows.
    /// </summary>
    private void OpenDockFromTutor()
    {
        if (!CanPushOnlyBack)
        {
            CanPushOnlyBack = true;

            lastMenuState = GameState.MenuStatus;
            GameState.MenuStatus = GameState.MenuState.DOCK;

            Drone.Hide();

            HideDrones();

            SpaceDockManager.Instance.OpenWithTutor();

            PauseButton.SetActive(false);
            BackToMenuButton.SetActive(true);

            Color startColor = DockBack.material.color;
            startColor.a = 1;
            DOTween.Kill(1);
            DockBack.material.DOColor(startColor, 1.0f).SetUpdate(true).OnComplete(() => {
                BackgroundImage.enabled = false;
            }).SetId(1);
        }
    }

    /// <summary>
    /// The sound drone, movie drone and star menu are always shown or hidden together.
    /// </summary>
    private void ShowDrones()
    {
        SoundDrone.Instance.Show();
        MovieDrone.Instance.Show();
        Star.Show();
    }
    private void HideDrones()
    {
        SoundDrone.Instance.Hide();
        MovieDrone.Instance.Hide();
        Star.Hide();
    }

    /// <summary>
    /// Escape pauses during gameplay and continues from pause. Every other status goes to the back
    /// handler, which has no branch for MAINMENU_GAMEOVER, so Escape does nothing on game over.
    /// </summary>
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameState.MenuStatus == GameState.MenuState.GAMEPLAY)
            {
                OnPauseButtonClick();
            }
            else if (GameState.MenuStatus == GameState.MenuState.MAINMENU_PAUSE)
            {
                OnContinueClick();
            }
            else
            {
                OnBackToMenuClick();
            }
        }
    }

    public bool DockBackForbiden = false;

    /// <summary>
    /// Tests the status with separate ifs. Each branch sets the status to pause, game over or
    /// gameplay, and no later branch tests those, so at most one branch runs per call.
    /// </summary>
    public void OnBackToMenuClick()
    {
        if (DockBackForbiden || IsNonClosable)
            return;

        if (CanPush)
        {
            AudioManager.PlayAudio(NamePushButton);

            if (GameState.MenuStatus == GameState.MenuState.DOCK)
            {
                bool isPause = true;
                // Leaving an overlay goes back to game over if it was opened from game over.
                // Otherwise it goes to pause, and isPause also selects the drone's pause layout.
                if(lastMenuState == GameState.MenuState.MAINMENU_GAMEOVER)
                {
                    isPause = false;
                }

                BackToMenuButton.SetActive(false);
                SpaceDockManager.Instance.Close();
                PauseButton.SetActive(true);

                // The drones reappear only after the dock reports that it has closed.
                StartCoroutine(wait(isPause));

                // lastMenuState becomes DOCK here, because it is copied from the status before the
                // switch.
                lastMenuState = GameState.MenuStatus;
                GameState.MenuStatus = isPause ? GameState.MenuState.MAINMENU_PAUSE : GameState.MenuState.MAINMENU_GAMEOVER;

                Color startColor = DockBack.material.color;
                startColor.a = 0;
                DOTween.Kill(1);
                // BackgroundImage is enabled when the fade starts, so the menu background is
                // already behind the dock while the dock fades out.
                DockBack.material.DOColor(startColor, 1.0f).SetUpdate(true).OnStart(() => {
                    BackgroundImage.enabled = true;
                }).SetId(1);

                CanPushOnlyBack = false;
            }

            if (GameState.MenuStatus == GameState.MenuState.BOSSDEFEAT)
            {
                PauseButton.SetActive(true);
                BackToMenuButton.SetActive(false);

                lastMenuState = GameState.MenuStatus;
                GameState.MenuStatus = GameState.MenuState.GAMEPLAY;

                SuperManager.Instance.GameController.Paused(false);

                BossDropPanel.Close();

                Color startColor = BackgroundImage.material.color;
                startColor.a = 0;

                // The camera turns on before the fade, so gameplay shows through as the background
                // turns transparent.
                GameplayCam.enabled = true;

                BackgroundImage.material.DOColor(startColor, 1.0f).SetUpdate(true).OnComplete(()=> {

                });

                CanPushOnlyBack = false;
            }

            // Closes the daily reward overlay in the same way as the boss branch above, with the
            // same camera-first fade.
            if (GameState.MenuStatus == GameState.MenuState.DAILYREWRD)
            {
                PauseButton.SetActive(true);
                BackToMenuButton.SetActive(false);

                RewardObject.Instance.Close();

                Color startColor = BackgroundImage.material.color;
                startColor.a = 0;

                GameplayCam.enabled = true;

                BackgroundImage.material.DOColor(startColor, 1.0f).SetUpdate(true).OnComplete(()=> {

                });

                lastMenuState = GameState.MenuStatus;
                GameState.MenuStatus = GameState.MenuState.GAMEPLAY;

                SuperManager.Instance.GameController.Paused(false);

                CanPushOnlyBack = false;
            }

            if (GameState.MenuStatus == GameState.MenuState.INAPP)
            {
                bool isPause = true;
                if (lastMenuState == GameState.MenuState.MAINMENU_GAMEOVER)
                {
                    isPause = false;
                }

                BackToMenuButton.SetActive(false);
                InAppPAnel.Hide(true, true);
                PauseButton.SetActive(true);

                // This branch sets the status before copying it, so lastMenuState ends equal to
                // the new pause or game over status rather than INAPP.
                GameState.MenuStatus = isPause ? GameState.MenuState.MAINMENU_PAUSE : GameState.MenuState.MAINMENU_GAMEOVER;

                Drone.Show(isPause);
                ShowDrones();

                lastMenuState = GameState.MenuStatus;

                CanPushOnlyBack = false;
            }

            if (GameState.MenuStatus == GameState.MenuState.ACHIEVE)
            {
                bool isPause = true;
                if (lastMenuState == GameState.MenuState.MAINMENU_GAMEOVER)
                {
                    isPause = false;
                }

                BackToMenuButton.SetActive(false);
                AchieveControlleer.Instance.Hide();
                PauseButton.SetActive(true);

                lastMenuState = GameState.MenuStatus;
                GameState.MenuStatus = isPause ? GameState.MenuState.MAINMENU_PAUSE : GameState.MenuState.MAINMENU_GAMEOVER;

                Drone.Show(isPause);
                ShowDrones();

                CanPushOnlyBack = false;
            }

            if (GameState.MenuStatus == GameState.MenuState.INFO)
            {
                bool isPause = true;
                if (lastMenuState == GameState.MenuState.MAINMENU_GAMEOVER)
                {
                    isPause = false;
                }

                BackToMenuButton.SetActive(false);
                Info.Hide(true, true);
                PauseButton.SetActive(true);

                lastMenuState = GameState.MenuStatus;
                GameState.MenuStatus = isPause ? GameState.MenuState.MAINMENU_PAUSE : GameState.MenuState.MAINMENU_GAMEOVER;

                Drone.Show(isPause);
                ShowDrones();

                CanPushOnlyBack = false;
            }

            if (GameState.MenuStatus == GameState.MenuState.INAPPOPUP)
            {
                // Closes only the popup. The overlay that opened it stays as it is.
                HideBlackBack();

                InAppPAnel.Hide(true, true);

                // Only a popup opened from the game over or pause menu resets the buttons and input
                // lock. In the other cases the underlying overlay still owns them.
                if(lastMenuState == GameState.MenuState.MAINMENU_GAMEOVER || lastMenuState == GameState.MenuState.MAINMENU_PAUSE)
                {
                    PauseButton.SetActive(true);
                    BackToMenuButton.SetActive(false);
                    CanPushOnlyBack = false;
                }

                // Returns to the status that was active when OpenInApp ran and restores the older
                // value saved in PrelastMenuState.
                GameState.MenuStatus = lastMenuState;
                lastMenuState = PrelastMenuState;
            }
        }
    }

    /// <summary>
    /// WaitWhile checks GetClosedState once per frame until it returns true.
    /// </summary>
    IEnumerator wait(bool isPaused)
    {
        yield return new WaitWhile(() => !SpaceDockManager.Instance.GetClosedState());
        Drone.Show(isPaused);
        ShowDrones();
    }

    /// <summary>
    /// Opens the purchase panel as a full overlay with status INAPP, unlike the popup from
    /// OpenInApp, and logs an analytics event.
    /// </summary>
    public void OnMoreCoinsClick()
    {
        if (!CanPushOnlyBack)
        {
            AudioManager.PlayAudio(NamePushButton);

            Analytics.CustomEvent("ClickMoreCredits");

            CanPushOnlyBack = true;

            InAppPAnel.Show(true, true);
            Drone.Hide();

            lastMenuState = GameState.MenuStatus;
            GameState.MenuStatus = GameState.MenuState.INAPP;

            HideDrones();
            PauseButton.SetActive(false);
            BackToMenuButton.SetActive(true);
        }
    }

    /// <summary>
    /// The cost is 0 when the checkpoint level is 1, matching the "0" that ShowMenu displays. With
    /// cost 0 the method does nothing further and sets no lock.
    /// </summary>
    public override void OnControllPointClick()
    {
        if (!CanPushOnlyBack)
        {
            AudioManager.PlayAudio(NamePushButton);

            int cost = CostManager.Instance.CostCheckPoint;
            if(GamePorgressSaver.LevelCheckpoint == 1)
            {
                cost = 0;
            }

            if (cost != 0)
            {
                CanPushOnlyBack = true;

                // If Buy fails, the purchase popup opens over the menu. Because lastMenuState is
                // then the pause or game over status, the INAPPOPUP back branch clears the lock
                // that was set here.
                if (SuperManager.Instance.ScoreManager.Buy(cost))
                {
                    CoinsUpdate();

                    SuperManager.Instance.GameController.StartFromControlPoint();
                    HideMenu();

                    lastMenuState = GameState.MenuStatus;
                    GameState.MenuStatus = GameState.MenuState.GAMEPLAY;
                }
                else
                {
                    SuperManager.Instance.GUIManager.OpenInApp();
                }
            }
        }
    }

    /// <summary>
    /// Value the coin counter currently shows. The count tween updates it every frame, and the next
    /// count starts from it.
    /// </summary>
    int lastCoins;

    /// <summary>
    /// Scores above 999 show as "999+". The text flips to 90 degrees about the x axis in 0.2 s,
    /// swaps while edge-on, then turns back in 0.2 s. The best score updates at once.
    /// </summary>
    public override void OnScoreUpdate()
    {
        string text;
        int n = SuperManager.Instance.ScoreManager.CurrentScore;

        if (n <= 999)
        {
            text = n.ToString();
        }
        else
        {
            text = "999+";
        }

        ScoreText.transform.DOLocalRotate(Vector3.right * 90, 0.2f).OnComplete(()=> {
            ScoreText.text = text;
            ScoreText.transform.DOLocalRotate(Vector3.zero, 0.2f).SetEase(Ease.Linear).SetUpdate(true);
        }).SetEase(Ease.Linear).SetUpdate(true);
        BestText.text = SuperManager.Instance.ScoreManager.BestScore.ToString();
    }

    public override void FieldBecameEmpty()
    {
        AudioManager.PlayAudio(NameClearField);
        StartCoroutine(coroutineFieldEmpty());
    }

    /// <summary>
    /// The banner sequences. Each banner coroutine waits for both to finish before building its
    /// own.
    /// </summary>
    private Sequence seqField;
    private Sequence seqCheckpoint;

    private IEnumerator coroutineFieldEmpty()
    {
        if (seqCheckpoint != null)
        {
            yield return seqCheckpoint.WaitForCompletion();
        }

        if (seqField != null)
        {
            yield return seqField.WaitForCompletion();
        }

        // Timeline in seconds: the score slides to x -2 over 0 to 2, and the banner slides in to x
        // 0 over 0.5 to 1.5. The interval fills 2 to 4, the banner leaves to x 2 over 4 to 5, and
        // the score returns over 3.5 to 5.5. The moves use world positions.
        seqField = DOTween.Sequence().SetUpdate(true);
        seqField.Append(ScoreText.transform.DOMoveX(-2, 2.0f));
        seqField.Insert(0.5f, FieldEmpty.DOMoveX(0, 1));
        seqField.AppendInterval(2);
        seqField.Append(FieldEmpty.DOMoveX(2, 1));
        seqField.Insert(3.5f, ScoreText.transform.DOMoveX(0, 2.0f));
        seqField.Play();
    }

    /// <summary>
    /// Uses the same 5.5 s timeline as coroutineFieldEmpty, with the CheckPoint banner.
    /// </summary>
    private IEnumerator coroutineCheckpoint()
    {
        if (seqCheckpoint != null)
        {
            yield return seqCheckpoint.WaitForCompletion();
        }

        if (seqField != null)
        {
            yield return seqField.WaitForCompletion();
        }

        seqCheckpoint = DOTween.Sequence().SetUpdate(true);
        seqCheckpoint.Append(ScoreText.transform.DOMoveX(-2f, 2.0f));
        seqCheckpoint.Insert(0.5f, CheckPoint.DOMoveX(0, 1));
        seqCheckpoint.AppendInterval(2);
        seqCheckpoint.Append(CheckPoint.DOMoveX(2, 1));
        seqCheckpoint.Insert(3.5f, ScoreText.transform.DOMoveX(0, 2.0f));
        seqCheckpoint.Play();
    }

    public void CheckpointReached()
    {
        StartCoroutine(coroutineCheckpoint());
    }

    /// <summary>
    /// The counter caps at 9999, and lastCoins is capped too so a count never starts above the cap.
    /// The colour compares the uncapped total with lastCoins. For example, 120 to 80 counts down in
    /// red, and 9990 to 12000 counts up in green to 9999, then shows "9999+".
    /// </summary>
    public override void CoinsUpdate()
    {
        int n = SuperManager.Instance.ScoreManager.Coins;
        int endCoins;
        if (n <= 9999)
        {
            endCoins = n;
        }
        else
        {
            endCoins = 9999;
        }

        if (lastCoins >= 9999)
            lastCoins = 9999;

        Color endColor;
        if (n > lastCoins)
        {
            endColor = CoinsAddColor;
        }
        else
        {
            endColor = CoinsOddColor;
        }

        // Stops a running colour tween and an earlier count, which has CoinText as its target.
        CoinText.DOKill();

        // The count runs for 2 s. Its colour is set instantly at the start (duration 0) and
        // returns to TextCoinsColor, captured in Awake, at the end.
        DOTween.To(()=>lastCoins, x => { lastCoins = x; CoinText.text = x.ToString();  }, endCoins, 2.0f).SetTarget(CoinText).SetUpdate(true).OnStart(()=> {
            CoinText.DOColor(endColor, 0).SetUpdate(true);
        }).OnComplete(()=> {
            CoinText.DOColor(TextCoinsColor, 0).SetUpdate(true);
            if (endCoins == 9999)
            {
                CoinText.text = "9999+";
            }
        });
    }

    public override void OnShareClick()
    {
        AudioManager.PlayAudio(NamePushButton);
        HamburgerImplementation.Instance.ShareScreen();
        Analytics.CustomEvent("ClickShare");
    }

    public override void OnRateClick()
    {
        if (!CanPushOnlyBack)
        {
            AudioManager.PlayAudio(NamePushButton);

            CanPushOnlyBack = true;

            AchieveControlleer.Instance.Show();
            Drone.Hide();

            lastMenuState = GameState.MenuStatus;
            GameState.MenuStatus = GameState.MenuState.ACHIEVE;

            HideDrones();
            PauseButton.SetActive(false);
            BackToMenuButton.SetActive(true);
        }
    }

    public override void OnOtherGamesClick()
    {
        AudioManager.PlayAudio(NamePushButton);
        HamburgerImplementation.Instance.OpenOtherGamesLink();
        Analytics.CustomEvent("ClickOtherGames");
    }

    /// <summary>
    /// Flips the mute state and copies the result to the sound drone so its display matches.
    /// </summary>
    public void OnSoundToggleClick()
    {
        AudioManager.PlayAudio(NamePushButton);
        AudioManager.SelectMute(!AudioManager.Instance.Mute);
        SoundDrone.Instance.IsMute = AudioManager.Instance.Mute;
    }

    /// <summary>
    /// Like BossDefeated, it pauses the game and fades the background in before the camera turns
    /// off. CanPush is only set false here, and OnBackToMenuClick ignores input until something
    /// sets it true again.
    /// </summary>
    public void DailyRewardOpen(bool firstDay)
    {
        CanPush = false;

        RewardObject.Instance.Open(firstDay);

        Color startColor = BackgroundImage.material.color;
        startColor.a = 1;
        BackgroundImage.material.DOColor(startColor, 1.0f).SetUpdate(true).OnComplete(() => {
            GameplayCam.enabled = false;
        });

        SuperManager.Instance.GameController.Paused(true);

        lastMenuState = GameState.MenuStatus;
        GameState.MenuStatus = GameState.MenuState.DAILYREWRD;

        PauseButton.SetActive(false);
        BackToMenuButton.SetActive(true);
    }

    /// <summary>
    /// Level sequence example: game overs at 26, then 34, then 49 run the egg and clear all flags.
    /// Another game over at 26 restarts the sequence. A 34 without a prior 26, or any other level,
    /// clears every flag.
    /// </summary>
    protected override void OnGameOver()
    {
        AudioManager.PlayAudio(NameGameOver);

        if (GameState.Level == 26)
        {
            overAt26 = true;
            if(overAt34 || overAt49)
            {
                overAt34 = false;
                overAt49 = false;
            }
        } else if (GameState.Level == 34 && overAt26)
        {
            overAt34 = true;
            if (overAt49)
            {
                overAt49 = false;
            }
        } else if (GameState.Level == 49 && overAt26 && overAt34)
        {
            overAt49 = true;
        }
        else
        {
            overAt26 = false;
            overAt34 = false;
            overAt49 = false;
        }

        if (overAt26 && overAt34 && overAt49)
        {
            RunEgg();
            Analytics.CustomEvent("EggReached!");
            overAt26 = false; overAt34 = false; overAt49 = false;
        }

        lastMenuState = GameState.MenuStatus;
        GameState.MenuStatus = GameState.MenuState.MAINMENU_GAMEOVER;

        ShowMenu(false);

        // The PlayerPrefs flag makes the tutorial appear only on the first game over ever
        // recorded.
        if (!PlayerPrefsUtility.GetBool("IsFirstGameOver", false))
        {
            PlayerPrefsUtility.SetBool("IsFirstGameOver", true);

            ShowTutorWindow();
        }
    }

    /// <summary>
    /// Lets the drone take touches again and opens the dock in tutorial mode. The status is then
    /// MAINMENU_GAMEOVER, so closing the dock returns to game over.
    /// </summary>
    public void OnHideTutorWindowClick()
    {
        AudioManager.PlayAudio(NamePushButton);

        Drone.CanTouch = true;

        HideBlackBack();
        Tutorial.Hide(true, false);

        OpenDockFromTutor();
    }

    private void ShowTutorWindow()
    {
        Drone.CanTouch = false;

        ShowBlackBack();
        Tutorial.Show(true, false);
    }

    /// <summary>
    /// Hides the egg, shows the current score without the flip animation, and clears the overlay
    /// lock for the new run.
    /// </summary>
    protected override void OnGameRestart()
    {
        StopEgg();

        lastMenuState = GameState.MenuStatus;
        GameState.MenuStatus = GameState.MenuState.GAMEPLAY;

        ScoreText.text = SuperManager.Instance.ScoreManager.CurrentScore.ToString();

        HideMenu();

        CanPushOnlyBack = false;
    }

    /// <summary>
    /// Fills in the checkpoint level and its cost, showing 0 at level 1. The fade is tagged with
    /// this object, so HideMenu can kill it, and the gameplay camera turns off only once the
    /// background is opaque.
    /// </summary>
    private void ShowMenu(bool isPause)
    {
        int n = GamePorgressSaver.LevelCheckpoint;
        LevelCheckpoint.text = n + " LVL";
        if(n > 1)
        {
            CostCheckpoint.text = CostManager.Instance.CostCheckPoint.ToString();
        }
        else
        {
            CostCheckpoint.text = "0";
        }

        GameState.MenuStatus = isPause ? GameState.MenuState.MAINMENU_PAUSE : GameState.MenuState.MAINMENU_GAMEOVER;
        ShowDrones();
        Drone.Show(isPause);

        DirectionalLight.enabled = true;

        Color startColor = BackgroundImage.material.color;
        startColor.a = 1;
        DOTween.Kill(this);
        BackgroundImage.material.DOColor(startColor, 1.0f).SetUpdate(true).OnComplete(()=> {
            GameplayCam.enabled = false;
        }).SetId(this);
    }

    /// <summary>
    /// Value of lastMenuState saved by OpenInApp and restored when the popup closes.
    /// </summary>
    private GameState.MenuState PrelastMenuState;

    /// <summary>
    /// Turns the camera on first so gameplay is visible through the fade. The directional light
    /// turns off only after the background is transparent.
    /// </summary>
    private void HideMenu()
    {
        GameState.MenuStatus = GameState.MenuState.GAMEPLAY;
        HideDrones();
        Drone.Hide();

        Color endColor = BackgroundImage.material.color;
        endColor.a = 0;

        GameplayCam.enabled = true;

        DOTween.Kill(this);
        BackgroundImage.material.DOColor(endColor, 1.0f).SetUpdate(true).OnComplete(()=> {
            DirectionalLight.enabled = false;
        }).SetId(this);
    }

    /// <summary>
    /// Normal colour of the coin text, captured in Awake and restored after each coin count.
    /// </summary>
    private Color TextCoinsColor;

    /// <summary>
    /// Subscribes to game events. OnMoveDown triggers a score refresh, and OnDisable removes all
    /// three handlers.
    /// </summary>
    private void Awake()
    {
        EventManager.OnGameOver += OnGameOver;
        EventManager.OnGameRestart += OnGameRestart;
        EventManager.OnMoveDown += OnScoreUpdate;

        TextCoinsColor = CoinText.color;

        ChooseScreen();
    }

    /// <summary>
    /// Shows the starting coin total with the same 9999 cap and seeds lastCoins with the actual
    /// total, which CoinsUpdate caps later.
    /// </summary>
    private void Start()
    {
        SoundDrone.Instance.IsMute = AudioManager.Instance.Mute;

        if (SuperManager.Instance.ScoreManager.Coins <= 9999)
        {
            CoinText.text = SuperManager.Instance.ScoreManager.Coins.ToString();
        }
        else
        {
            CoinText.text = "9999+";
        }

        lastCoins = SuperManager.Instance.ScoreManager.Coins;

        CanPush = false;

        StartCoroutine(canPushing());
    }

    /// <summary>
    /// Uses real-time waiting, so the 2 s pass even while the game is paused.
    /// </summary>
    private IEnumerator canPushing()
    {
        yield return new WaitForSecondsRealtime(2.0f);
        CanPush = true;
    }

    private void OnDisable()
    {
        EventManager.OnGameOver -= OnGameOver;
        EventManager.OnGameRestart -= OnGameRestart;
        EventManager.OnMoveDown -= OnScoreUpdate;
    }
}
