/*
 * Asset that tracks one achievement's tier progress, with the reward ids for each tier in
 * RewardNum. The Achieve setter loads the current tier and the collected-reward count from
 * PlayerPrefs under the achievement type plus "Current" or "Got". Claims and resets save both
 * values back. Every other member reads achieve, so the setter must run first.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Achieve", menuName = "Achieve", order = 1)]
public class AchieveObject : ScriptableObject
{
    AchievementManager.Achievements achieve;

    /// <summary>
    /// Assigning this replaces any in-memory progress with the saved values, which default to 0.
    /// </summary>
    public AchievementManager.Achievements Achieve
    {
        set
        {
            achieve = value;

            CurrentAchieve = PlayerPrefs.GetInt(achieve.AchieveType + "Current", 0);
            GotRewardNum = PlayerPrefs.GetInt(achieve.AchieveType + "Got", 0);
        }
    }

    public int[] RewardNum;

    [SerializeField]
    int CurrentAchieve;

    public int GotRewardNum;

    public RewardController.Cell RewardToShow
    {
        get
        {
			return RewardController.Instance.GetPreloadedReward(RewardNum[CurrentAchieve]);
        }
    }

    /// <summary>
    /// Example: with tier 2 current and 2 collected, Reset(1) gives tier 1 and 1 collected. Lower
    /// tiers are left alone, and both values are saved even when nothing changed.
    /// </summary>
    public void Reset(int tier)
    {
        if(CurrentAchieve >= tier)
        {
            CurrentAchieve--;
            CurrentAchieve = CurrentAchieve < 0 ? 0 : CurrentAchieve;

            if(GotRewardNum > CurrentAchieve)
            {
                GotRewardNum--;
                GotRewardNum = GotRewardNum < 0 ? 0 : GotRewardNum;
            }
        }

        PlayerPrefs.SetInt(achieve.AchieveType + "Current", CurrentAchieve);
        PlayerPrefs.SetInt(achieve.AchieveType + "Got", GotRewardNum);
    }

    public bool CanGetReward
    {
        get
        {
            // Claimable only when the tier's condition is met and its reward has not been counted
            // yet.
            if(achieve.Achievment[CurrentAchieve].IsTaken && GotRewardNum == CurrentAchieve)
                return true;

            return false;
        }
	}

    public int CurrentState
    {
        get
        {
            var n = achieve.CurrentState;

            n = n > achieve.Achievment[CurrentAchieve].Condition ? achieve.Achievment[CurrentAchieve].Condition : n;

            return n;
        }
    }

    public int CurrentTarget
    {
        get
        {
            return achieve.Achievment[CurrentAchieve].Condition;
        }
    }

    public float CurrentLineLen
    {
        get
        {
            int start = 0;
            if(CurrentAchieve > 0)
            {
                // Example: with conditions 10 and 25 at tier 1, the start is 10. A state of 16
                // then gives 0.4, and InverseLerp clamps to 0..1.
                start = achieve.Achievment[CurrentAchieve - 1].Condition;
            }
            var n = Mathf.InverseLerp(start, achieve.Achievment[CurrentAchieve].Condition, CurrentState);
            return Mathf.Lerp(0, 1, n);
        }
    }

    public float CommonLineLen
    {
        get
        {
            // Example: with 6 tiers and tier 3 current, this gives 3/5 = 0.6.
            var n = Mathf.InverseLerp(0, achieve.Achievment.Length - 1, CurrentAchieve);
            return Mathf.Lerp(0, 1, n);
        }
	}

    public void OpenReward()
    {
		// At the last tier, the tier index is clamped but the collected count still rises. Later,
		// GotRewardNum is one above CurrentAchieve, so CanGetReward stays false.
		CurrentAchieve++;
		GotRewardNum++;

		if (CurrentAchieve >= achieve.Achievment.Length)
			CurrentAchieve = achieve.Achievment.Length - 1;

        PlayerPrefs.SetInt(achieve.AchieveType + "Current", CurrentAchieve);
        PlayerPrefs.SetInt(achieve.AchieveType + "Got", GotRewardNum);
    }


    public int RealNum
    {
        get
        {
            return achieve.CurrentState;
        }
    }

}
