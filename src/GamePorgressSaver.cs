/*
 * Stores two saves in PlayerPrefs: a checkpoint (level and balls) and an in-progress state (level,
 * balls, gun x and every field cell). Keys are built by joining strings, e.g. CURRENTLEVEL +
 * STATE_PREFIX gives "CURRENTLEVEL_STATE". The type of the cell at column 3, row 5 goes under
 * "CELL_TYPE3_5".
 */
using UnityEngine;

public static class GamePorgressSaver
{

    [SerializeField]
    private static string BALLSAMOUNT = "BALLSAMOUNT";
    [SerializeField]
    private static string CURRENTLEVEL = "CURRENTLEVEL";
    private static string CHECKPOINT_PREFIX = "_CHECKPOINT";
    private static string STATE_PREFIX = "_STATE";
    private static string CELL = "CELL";
    private static string TYPE = "_TYPE";
    private static string AMOUNT = "_AMOUNT";

    private static string GUN = "GUN";


    /// <summary>
    /// Returns without saving when the value under the plain CURRENTLEVEL key is greater than
    /// level; a missing key reads as 0, so it does not block.
    /// </summary>
    public static void SaveControlPoint(int ballsCount, int level)
    {
        if (PlayerPrefs.GetInt(CURRENTLEVEL, 0) > level)
        {
            return;
        }
        PlayerPrefs.SetInt(CURRENTLEVEL + CHECKPOINT_PREFIX, level);
        PlayerPrefs.SetInt(BALLSAMOUNT + CHECKPOINT_PREFIX, ballsCount);
    }
    public static void DeleteControlPoint()
    {
        PlayerPrefs.DeleteKey(CURRENTLEVEL + CHECKPOINT_PREFIX);
        PlayerPrefs.DeleteKey(BALLSAMOUNT + CHECKPOINT_PREFIX);
    }
    /// <summary>
    /// Reads 1 when no checkpoint exists, so a restart from the checkpoint starts at level 1.
    /// </summary>
    public static int LevelCheckpoint
    {
        get
        {
            return PlayerPrefs.GetInt(CURRENTLEVEL + CHECKPOINT_PREFIX, 1);
        }
        private set { }
    }
    public static int BallsCheckpoint
    {
        get
        {
            return PlayerPrefs.GetInt(BALLSAMOUNT + CHECKPOINT_PREFIX, 1);
        }
        private set { }
    }

    public static void SaveState(int ballsCount, int level)
    {
        PlayerPrefs.SetInt(CURRENTLEVEL + STATE_PREFIX, level);
        PlayerPrefs.SetInt(BALLSAMOUNT + STATE_PREFIX, ballsCount);
    }
    public static void SaveFieldCell(int col, int row, ObjectType type, int amount)
    {
        PlayerPrefs.SetInt(CELL + AMOUNT + col + "_" + row, amount);
        PlayerPrefs.SetInt(CELL + TYPE + col + "_" + row, (int)type);
    }

    public static void SaveGunPos(float pos)
    {
        PlayerPrefs.SetFloat(GUN, pos);
    }

    /// <summary>
    /// Returns 0 when no position was saved.
    /// </summary>
    public static float GetGunPos()
    {
        return PlayerPrefs.GetFloat(GUN);
    }
    public static int GetFieldCellType(int col, int row)
    {
        return PlayerPrefs.GetInt(CELL + TYPE + col + "_" + row, 0);
    }
    public static int GetFieldCellAmount(int col, int row)
    {
        return PlayerPrefs.GetInt(CELL + AMOUNT + col + "_" + row, 0);
    }
    public static int GetStateBall()
    {
        return PlayerPrefs.GetInt(BALLSAMOUNT + STATE_PREFIX, 0);
    }
    public static int GetStateLevel()
    {
        return PlayerPrefs.GetInt(CURRENTLEVEL + STATE_PREFIX, 0);
    }
    /// <summary>
    /// Removes only the level key; GetStateLevel then returns 0, which callers treat as no saved
    /// game, while the ball count and cell keys remain.
    /// </summary>
    public static void DeleteState()
    {
        PlayerPrefs.DeleteKey(CURRENTLEVEL + STATE_PREFIX);
    }
}
