/*
 * Holds global game state shared by the managers. Status, MenuStatus and Level live only in memory
 * and begin at READY, GAMEPLAY (the first enum value) and 1. RewardToGet and InvokedSecondChance
 * are kept in PlayerPrefs, so they survive restarts.
 */
using UnityEngine;

public static class GameState
{
    public enum State
    {
        NONE,
        READY,
        WAIT,
        PAUSED
    }

    public enum MenuState
    {
        GAMEPLAY,
        MAINMENU_GAMEOVER,
        MAINMENU_PAUSE,
        DOCK,
        BOSSDEFEAT,
        DAILYREWRD,
        INAPP,
        ACHIEVE,
        INAPPOPUP,
        INFO
    }
    public static bool IsMobile = false;
    public static State Status = State.READY;
    public static MenuState MenuStatus;
    public static int Level = 1;
    private static string SECONDCHANCESTRING = "invokedSC";
    private static string REWARDTOGET = "rewardToGet";

    public static int RewardToGet
    {
        get
        {
            return PlayerPrefs.GetInt(REWARDTOGET, 0);
        }
        // Assigning adds to the stored value instead of replacing it: with 10 stored, RewardToGet
        // = 5 leaves 15, so reading back does not return what was assigned.
        set
        {
            PlayerPrefs.SetInt(REWARDTOGET, PlayerPrefs.GetInt(REWARDTOGET, 0) + value);
        }
    }
    
    public static bool InvokedSecondChance
    {
        get { return PlayerPrefsUtility.GetBool(SECONDCHANCESTRING, false); }
        set { PlayerPrefsUtility.SetBool(SECONDCHANCESTRING, value); }
    }
}
