/*
 * Keeps the current score, the best score and the coin balance. The best score and the balance are
 * loaded from PlayerPrefs at Awake and written back whenever they change. Each coin income and
 * purchase is also reported as a custom Analytics event carrying the new total.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    private const string BEST_SCORES = "best_scores";
    private const string COINS = "coins";

    public int BestScore { get; private set; }
    public int CurrentScore { get; private set; }
    public int Coins { get; private set; }

    private void Awake()
    {
        BestScore = PlayerPrefs.HasKey(BEST_SCORES) ? PlayerPrefs.GetInt(BEST_SCORES) : 0;
        Coins = PlayerPrefs.HasKey(COINS) ? PlayerPrefs.GetInt(COINS) : 0;
    }

	void Start ()
	{
		// A run starts at score 1, not 0. Start runs after Awake, so the saved best score is
		// already loaded by then.
		CurrentScore = 1;
	}

	public void AddScore(int score)
    {
        CurrentScore += score;
        if (CurrentScore > BestScore)
        {
            BestScore = CurrentScore;
            PlayerPrefs.SetInt(BEST_SCORES, BestScore);
        }
    }

    /// <summary>
    /// Unlike AddScore, this replaces the current score rather than adding to it, but the best
    /// score can still only rise.
    /// </summary>
    public void UpdateScore(int score)
    {
        CurrentScore = score;
        if (CurrentScore > BestScore)
        {
            BestScore = CurrentScore;
            PlayerPrefs.SetInt(BEST_SCORES, BestScore);
        }
    }
    public void AddCoins(int amount)
    {
        Coins += amount;
        PlayerPrefs.SetInt(COINS, Coins);
        string Event = "CoinsIncome";
        Dictionary<string, object> eventParams = new Dictionary<string, object> {
            {"CoinsTotal", Coins},
            {"Income", amount}
        };
        UnityEngine.Analytics.Analytics.CustomEvent (Event, eventParams);
    }
    public bool Buy(int cost)
    {
        // A cost equal to the balance succeeds and leaves 0 coins; a higher cost changes nothing
        // and returns false.
        if (cost <= Coins)
        {
            Coins -= cost;
            PlayerPrefs.SetInt(COINS, Coins);
            string Event = "CoinsOutcome";
            Dictionary<string, object> eventParams = new Dictionary<string, object> {
            {"CoinsTotal", Coins},
            {"Outcome", cost}
        };
            UnityEngine.Analytics.Analytics.CustomEvent (Event, eventParams);
            return true;
        }
        else
            return false;   
    }
}
