/*
 * Describes one ball kind as an editor-created asset. Its purchase, bonus, upgrade level and
 * dropped count are kept in PlayerPrefs under keys made from the Type name plus a suffix. All
 * assets sharing a Type therefore share that saved progress. The level picks the current entry of
 * the every array, and the DropChance table decides how likely a ball is to drop at a given level.
 */
using UnityEngine;
using DG.Tweening;
using System;

[CreateAssetMenu(fileName = "Ball", menuName = "Ball", order = 1)]
public class BallObject : ScriptableObject
{
    public BallType.Type Type;
    public int Cost;
    private int droppedAmount;
    public bool StartBall;

    [SerializeField]
    private string curName = string.Empty;
    public string Name
    {
        get
        {
            return TextProcessor.GetText(curName);
        }
    }
    [SerializeField]
    private string curDescription = string.Empty;
    public string Description
    {
        get
        {
            return TextProcessor.GetText(curDescription);
        }
    }
    public float NeedToDrop = 10;
    private int level
    {
        get
        {
            return PlayerPrefs.GetInt(Type.ToString() + "level", 0);
        }
    }
    public int DroppedAmount
    {
        get
        {
            return PlayerPrefs.GetInt(Type.ToString() + "amount", 0);
        }
    }

    /// <summary>
    /// Reads the saved count, adds value and writes it back, so totals add up across sessions.
    /// </summary>
    public void AddDroppedAmount(int value)
    {
        droppedAmount = PlayerPrefs.GetInt(Type.ToString() + "amount", 0);
        droppedAmount += value;
        PlayerPrefs.SetInt(Type.ToString() + "amount", droppedAmount);
    }

    public int BonusCost = 100;
    public int UpgradeCost = 50;

    public bool IsBought
    {
        get
        {
            // Start balls always count as bought, whatever is saved; otherwise any nonzero saved
            // value means bought.
            return StartBall ? true : PlayerPrefs.GetInt(Type.ToString() + "Boought", 0) == 0 ? false : true;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt(Type.ToString() + "Boought", 1);
            else
                PlayerPrefs.SetInt(Type.ToString() + "Boought", 0);
        }
    }

    public bool IsBonused
    {
        get
        {
            return PlayerPrefs.GetInt(Type.ToString() + "Bonused", 0) == 0 ? false : true;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt(Type.ToString() + "Bonused", 1);
            else
                PlayerPrefs.SetInt(Type.ToString() + "Bonused", 0);
        }
    }

    [System.Serializable]
    public struct Dropping
    {
        public int level;

        public float chance;
    }


    public BallObject.Dropping[] DropChance;

    public Transform BallView;

    public Sprite RewardView;

    public Transform DockView;

    public float Size
    {
        get
        {
            // Gives the world-space radius: the prefab collider radius scaled by its x scale, so a
            // radius of 0.5 with scale 2 gives 1.
            return BallView.GetComponent<CircleCollider2D>().radius * BallView.transform.localScale.x;
        }
    }

    public bool CanUpgrade
    {
        get
        {
            // False once the saved level reaches the last index of every, the highest level
            // Upgrade can store.
            return level == every.Length - 1 ? false : true;
        }
    }

    [SerializeField]
    private int[] every = new int[] { 10 };

    public int Every
    {
        get
        {
            return every[level];
        }
    }

    public void Upgrade()
    {
        int i = level;
        i++;

        // Clamps to the last index, so with three entries a ball at level 2 stays at 2 and Every
        // stays in range.
        if (i >= every.Length)
            i = every.Length - 1;
        PlayerPrefs.SetInt(Type.ToString() + "level", i);
    }

    public float GetCurrentChance(int level)
    {
        float answer = 0;

        // Takes the last entry in array order whose level is at most the given level, so the table
        // should be sorted by level. With {0, 0.1} and {3, 0.5}, level 4 gives 0.5, level 2 gives
        // 0.1, and an empty table gives 0.
        foreach (var ch in DropChance)
        {
            if (ch.level <= level)
            {
                answer = ch.chance;
            }
        }

        return answer;
    }

    public bool Drop(int level, out int amount)
    {
        amount = 0;
        float chance = 0;

        foreach (var ch in DropChance)
        {
            if (ch.level <= level)
            {
                chance = ch.chance;
            }
        }

        // Uses the same lookup as GetCurrentChance; a chance of 0 never drops, and the amount is
        // always 1 on success.
        if (UnityEngine.Random.value < chance)
        {
            amount = 1;
            return true;
        }
        else
        {
            return false;
        }
    }
}
