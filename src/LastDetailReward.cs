/*
 * Shows a popup telling the player how many parts of a ball they have collected, and offers a
 * rewarded video for one more part. Show must run before ShowReward because it stores the ball
 * that the reward goes to. While the popup is open it is made non-closable over a black backdrop,
 * and both the video result and the close action undo this in Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Analytics;

public class LastDetailReward : MonoBehaviour
{
    public static LastDetailReward Instance;

    public Text What;
    public Text HowMuch;
    public SpriteRenderer sprite;
    private InformationPanel info;

    private BallObject ballInside;

    void Awake()
    {
        // The first living instance keeps the static reference; later copies leave it alone.
        if (Instance == null) Instance = this;
        info = GetComponent<InformationPanel>();
    }

    public void Show(BallObject ball)
    {
        SuperManager.Instance.GUIManager.IsNonClosable = true;
        sprite.sprite = ball.RewardView;
        string format = "You've collected %s of %s parts".Translate();
        HowMuch.text = format.Translate(new string[] { ball.DroppedAmount.ToString(), ball.NeedToDrop.ToString() });
        What.text = ball.Name;
        ballInside = ball;
        SuperManager.Instance.GUIManager.ShowBlackBack();
        info.Show();
    }

    public void Hide()
    {
        SuperManager.Instance.GUIManager.IsNonClosable = false;
        SuperManager.Instance.GUIManager.HideBlackBack();
        info.Hide();
    }

    public void ShowReward()
    {
        // A false return means the video did not start, so an error popup is shown and this panel
        // stays open.
        if (!FyberAds.Instance.ShowVideo(OnCompleted, OnWithError))
        {
            MNPopup popup
                = new MNPopup("Houston, we have a problem".Translate(), "Cannot load content".Translate());
            popup.AddAction("Ok", () => { Debug.Log("Ok action callback"); });
            popup.AddDismissListener(() => { Debug.Log("dismiss listener"); });
            popup.Show();
        }
    }

    private void OnCompleted()
    {
        // Each finished video also adds one to the Immortal achievement counter.
        AchievementManager.UnlockAchievment(AchievmentType.Immortal);
        Analytics.CustomEvent("WatchedGetTheLastDetail");
        ballInside.AddDroppedAmount(1);
        Hide();
    }

    private void OnWithError()
    {
        Hide();
    }
}
