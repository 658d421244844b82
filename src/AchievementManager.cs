/*
 * Tracks a counter for each achievement type and turns it into tiered unlocks. Start copies the
 * inspector array into a dictionary keyed by AchieveType, reading counters and taken flags from
 * PlayerPrefs. UnlockAchievment then raises a counter, and CheckForUnlock compares it with each
 * tier, saving the result and reporting new unlocks. Instance is set in Awake but the dictionary
 * exists only after Start, so static calls made before Start fail.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public static class AchievmentType
{
    public static string Cleaner = "Cleaner";
    public static string Destroyer = "Destroyer";
    public static string Luxury = "Luxury";
    public static string Immortal = "Immortal";
    public static string Godfather = "Godfather";

}

public class AchievementManager : MonoBehaviour
{
    /// <summary>
    /// One tier of an achievement, earned once the shared counter reaches Condition; Id and IsTaken
    /// are filled at load, and ToReset flags a tier that was just revoked.
    /// </summary>
    [Serializable]
    public struct AchievementInfo
    {
        public int Condition;
        public string GoogleId;
        public string IOSid;
        [HideInInspector]
        public string Id;
        [HideInInspector]
        public bool IsTaken;
        public bool ToReset;
    }

    /// <summary>
    /// A counter with its tiers; copying this struct shares the Achievment array, so tier edits
    /// reach every copy, but CurrentState must be written back.
    /// </summary>
    [Serializable]
    public struct Achievements
    {
        public AchievementInfo[] Achievment;
        [HideInInspector]
        public int CurrentState;
        public string AchieveType;
    }

    public static AchievementManager Instance;
    [SerializeField]
    private Achievements[] AllAchievements;
    private Dictionary<string, Achievements> AchievementsList;

    public void ShowAchievements()
    {
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// The dictionary entry is a struct copy, so the raised counter is stored again afterwards; an
    /// unknown type only logs an error.
    /// </summary>
    public static void UnlockAchievment(string type)
    {
        if (Instance.AchievementsList.ContainsKey(type))
        {
            Achievements achieve = Instance.AchievementsList[type];
            achieve.CurrentState += 1;
            achieve = Instance.CheckForUnlock(achieve);
            Instance.AchievementsList[type] = achieve;
        }
        else
        {
            Debug.LogError("AchievementManager: name '" + type + "' does not exist!");
        }
    }

    /// <summary>
    /// The dictionary indexer throws for a type that was never loaded.
    /// </summary>
    public static Achievements GetAchieveState(string type)
    {
        return Instance.AchievementsList[type];
    }

    /// <summary>
    /// Saves the counter, then checks each tier: with Conditions 3 and 10 and a counter moving from
    /// 2 to 3, only the first tier becomes taken and is saved as 1. A taken tier whose Condition is
    /// above the counter is revoked and saved as 0. justLoad hides the reward bar at startup.
    /// </summary>
    private Achievements CheckForUnlock(Achievements achieves, bool justLoad = false)
    {
        PlayerPrefs.SetInt(achieves.AchieveType.ToString(), achieves.CurrentState);
        for (int i = 0; i < achieves.Achievment.Length; i++)
        {
            achieves.Achievment[i].ToReset = false;
            if (achieves.CurrentState >= achieves.Achievment[i].Condition)
            {
                if (achieves.Achievment[i].IsTaken == false)
                {
                    achieves.Achievment[i].IsTaken = true;

                    if (!justLoad)
                    {
                        RewardShowingBar.Instance.Show(achieves.AchieveType);
                    }

                    GameState.RewardToGet = 1;
                    SuperManager.Instance.GUIManager.RewardIndicator(achieves.AchieveType);
                    if (Social.localUser.authenticated)
                    {
                        Social.ReportProgress(achieves.Achievment[i].Id, 100.0, (bool success) => { });
                    }
                    PlayerPrefs.SetInt(achieves.Achievment[i].Id, achieves.Achievment[i].IsTaken == true ? 1 : 0);
                    
                }
            }
            else
            {
                if (achieves.Achievment[i].IsTaken)
                {
                    GameState.RewardToGet = -1;
                    achieves.Achievment[i].IsTaken = false;
                    achieves.Achievment[i].ToReset = true;
                    PlayerPrefs.SetInt(achieves.Achievment[i].Id, achieves.Achievment[i].IsTaken == true ? 1 : 0);
                }
            }
        }
        return achieves;
    }

    private void LoadAchievements()
    {
        AchievementsList = new Dictionary<string, Achievements>();
        for (int i = 0; i < AllAchievements.Length; i++)
        {
            Achievements a = LoadAchieve(AllAchievements[i]);
            a = CheckForUnlock(a, true);
            AchievementsList.Add(a.AchieveType, a);
        }
    }

    private Achievements LoadAchieve(Achievements achieves)
    {
        achieves.CurrentState = PlayerPrefs.GetInt(achieves.AchieveType.ToString(), 0);
        for (int j = 0; j < achieves.Achievment.Length; j++)
        {
            // Tier flags are stored in PlayerPrefs under the Google id.
            achieves.Achievment[j].Id = achieves.Achievment[j].GoogleId;
            achieves.Achievment[j].IsTaken = PlayerPrefs.GetInt(achieves.Achievment[j].Id, 0) == 0 ? false : true;
        }

        return achieves;
    }


    void Awake()
    {
        // Only the first instance keeps the static reference.
        if (Instance == null) Instance = this;
    }

    void Start()
    {
        LoadAchievements();
    }

  
}
