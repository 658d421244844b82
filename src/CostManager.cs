/*
 * Holds the coin prices and rewards set in the Inspector, reached through a static Instance that
 * keeps the first one created.
 */
using UnityEngine;

public class CostManager : MonoBehaviour {

	public static CostManager Instance;

	public int RewardWatchMovie = 25;
	public int RewardEmptyField = 25;
	public int CostCheckPoint = 100;
	public int CostKeyBossDefeat = 25;
	public int RewardEmptyBossCell = 1;
	public int RewardCoinsBossCell = 20;
	public int RewardCoinsIfCollectedAllBall = 10;

	private void Awake()
	{
		if (Instance == null) Instance = this;
	}
}
