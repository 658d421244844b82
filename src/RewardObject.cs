using UnityEngine;

/// <summary>
/// The daily reward window over the calendar's Day cells: it opens on the day a reward is due, and
/// its capsule gives that day's reward.
/// </summary>
public class RewardObject : MonoBehaviour
{
    public static RewardObject Instance;

    public Day[] Days;

    private InformationPanel info;
    private int rewardDay;

    private void Awake()
    {
        if (Instance == null) Instance = this;
        info = GetComponent<InformationPanel>();
    }

    /// <summary>
    /// The day counts from 1, as the calendar's labels do.
    /// </summary>
    public void ThisDayCanBeRewarded(int day)
    {
        rewardDay = day - 1;
        SuperManager.Instance.GUIManager.DailyRewardOpen(day == 1);
    }

    public void Open(bool firstDay)
    {
        info.Show();
    }

    public void OnCapsuleClick()
    {
        foreach (Day day in Days)
        {
            if (day.DayNum == rewardDay)
            {
                YourReward.Instance.Open(day.GetRewardInside());
            }
        }
        DailyRewardController.Instance.GetReward();
        // The reward is taken, so the back button may close the window again.
        SuperManager.Instance.GUIManager.CanPush = true;
    }

    public void Close()
    {
        info.Hide();
    }
}
