/*
 * Shows and hides the game's UI panels and keeps the score, best score and coin labels current.
 * Each panel is a child CanvasGroup, looked up by its GameObject name. Events from EventManager
 * (game over, restart, moving down) and button callbacks both lead to a panel change. The button
 * handlers then forward the action to GameController or another singleton. Subscriptions made in
 * Awake are removed in OnDisable.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
public class GUIManager : MonoBehaviour
{
    public Text ScoreText;
    public Text CoinText;
    public Toggle AudioToggle;
    public Text BestText;

    /// <summary>
    /// Replaced in Awake by the CanvasGroups found under this object, so any array assigned in the
    /// inspector is discarded.
    /// </summary>
    [SerializeField]
    protected CanvasGroup[] Panels;


    /// <summary>
    /// Leaves exactly the named panels visible and hides every other one, e.g.
    /// SetActive("AlwaysShowPanel", "PausePanel") shows those two and hides any other panel. A
    /// panel's state is judged only by interactable, so panels already in the wanted state are
    /// skipped. Names that match no panel are ignored.
    /// </summary>
    protected void SetActive(params string[] active)
    {
        foreach (var activate in Panels.Where(panel => active.Contains(panel.name) && !panel.interactable))
        {
            activate.interactable = true;
            activate.alpha = 1;
            activate.blocksRaycasts = true;
        }

        foreach (var deactivate in Panels.Where(panel => !active.Contains(panel.name) && panel.interactable))
        {
            deactivate.interactable = false;
            deactivate.alpha = 0;
            deactivate.blocksRaycasts = false;
        }
    }

    /// <summary>
    /// Shows the named panels and leaves every other panel as it is, unlike SetActive.
    /// </summary>
    protected void LeaveActiveWith(params string[] activate)
    {
        foreach (var a in Panels.Where(panel => activate.Contains(panel.name) && !panel.interactable))
        {
            a.interactable = true;
            a.alpha = 1;
            a.blocksRaycasts = true;
        }
    }
    /// <summary>
    /// Hides the named panels and leaves every other panel as it is.
    /// </summary>
    protected void LeaveActiveWithout(params string[] deactivate)
    {
        foreach (var d in Panels.Where(panel => deactivate.Contains(panel.name) && panel.interactable))
        {
            d.interactable = false;
            d.alpha = 0;
            d.blocksRaycasts = false;
        }
    }


    void Awake()
    {
        EventManager.OnGameOver += OnGameOver;
        EventManager.OnGameRestart += OnGameRestart;
        EventManager.OnMoveDown += OnScoreUpdate;
        // GetComponentsInChildren also returns a CanvasGroup on this object itself and, by
        // default, skips inactive children.
        Panels = GetComponentsInChildren<CanvasGroup>();

    }
    void Start()
    {
        AudioToggle.isOn = AudioManager.Instance.Mute;
        CoinText.text = SuperManager.Instance.ScoreManager.Coins.ToString();
        SetActive("AlwaysShowPanel");
    }

    public virtual void OnStartButtonClick()
    {
        SetActive("AlwaysShowPanel");
        SuperManager.Instance.GameController.RestartGame();
    }

    public virtual void OnSecondChanceClick()
    {
        SetActive("AlwaysShowPanel");
        SuperManager.Instance.GameController.SecondChance();
    }

    /// <summary>
    /// Works as a toggle: when already paused it hides the pause panels and resumes, otherwise it
    /// shows them and pauses. Paused(true) remembers the status that Paused(false) later restores.
    /// </summary>
    public virtual void OnPauseButtonClick()
    {
        if (GameState.Status == GameState.State.PAUSED)
        {
            SetActive("AlwaysShowPanel");
            SuperManager.Instance.GameController.Paused(false);
        }
        else
        {
            SetActive("AlwaysShowPanel", "PausePanel", "Capsule");
            Capsule.Instance.Check();
            SuperManager.Instance.GameController.Paused(true);
        }
    }

    public virtual void OnDockClick()
    {
        SetActive("AlwaysShowPanel", "DockPanel");
    }
    public virtual void OnControllPointClick()
    {
        // Only goes ahead when Buy succeeds; otherwise the panels and the game stay as they are.
        if (SuperManager.Instance.ScoreManager.Buy(CostManager.Instance.CostCheckPoint))
        {
            CoinsUpdate();
            SetActive("AlwaysShowPanel");
            SuperManager.Instance.GameController.StartFromControlPoint();
        }
    }

    protected virtual void OnGameOver()
    {

        SetActive("AlwaysShowPanel", "GameOverPanel");
    }
    protected virtual void OnGameRestart()
    {
        ScoreText.text = SuperManager.Instance.ScoreManager.CurrentScore.ToString();
        SetActive("AlwaysShowPanel");
    }

    public virtual void OnScoreUpdate()
    {
        ScoreText.text = SuperManager.Instance.ScoreManager.CurrentScore.ToString();
        BestText.text = "Best: " + SuperManager.Instance.ScoreManager.BestScore.ToString();
    }
    public virtual void FieldBecameEmpty()
    {
        StartCoroutine(ShowEmptyFieldReward());
    }
    /// <summary>
    /// WaitForSeconds counts scaled time, so while the game is paused (timeScale 0) the reward
    /// panel stays up until play resumes.
    /// </summary>
    protected virtual IEnumerator ShowEmptyFieldReward()
    {
        LeaveActiveWith("EmptyFieldPanel");
        yield return new WaitForSeconds(2f);
        LeaveActiveWithout("EmptyFieldPanel");
    }
    public virtual void CoinsUpdate()
    {
        CoinText.text = SuperManager.Instance.ScoreManager.Coins.ToString();
    }

    public virtual void DropMenuShow()
    {
        LeaveActiveWith("DropPanel");
    }

    public virtual void OnDropPanelClick()
    {
        LeaveActiveWithout("DropPanel");
    }

    public virtual void OnShareClick()
    {
        HamburgerImplementation.Instance.ShareScreen();
    }

    public virtual void OnRateClick()
    {
        HamburgerImplementation.Instance.OpenRateLink();
    }

    public virtual void OnOtherGamesClick()
    {
        HamburgerImplementation.Instance.OpenOtherGamesLink();
    }

    /// <summary>
    /// Passes the toggle's bool straight to AudioManager as the mute flag.
    /// </summary>
    public virtual void OnSoundToggleClick(bool mute)
    {
        AudioManager.SelectMute(mute);
    }

    public virtual void OnLeaderboardClick()
    {
        LeaderboardManager.Instance.ShowLeaderBoard();
    }
    public virtual void OnAchievementsClick()
    {
        AchievementManager.Instance.ShowAchievements();
    }

    private void OnDisable()
    {
        EventManager.OnGameOver -= OnGameOver;
        EventManager.OnGameRestart -= OnGameRestart;
        EventManager.OnMoveDown -= OnScoreUpdate;
    }
}
