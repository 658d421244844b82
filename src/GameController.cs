/*
 * Runs the turn loop and the game's lifecycle: starting, resuming a saved run, restarting,
 * checkpoints, second chance, pausing and bonuses. Start either restores a saved state or calls
 * RestartGame, and both routes go through Restart. Restart launches the Delay coroutine. Each
 * turn, Delay waits for the gun's balls and CanContinue to settle. It then moves the enemy line
 * according to the bonus flags, sets status back to READY and schedules a save. Pausing sets
 * Time.timeScale to 0, which also holds back the scaled-time waits in Delay and in the save
 * coroutine. GameState.Status is the shared state that the other managers read.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Ball count the gun gets on a fresh RestartGame.
	/// </summary>
	public int StartBalls = 1;
	public LayerMask Mask;
	public LayerMask EnemyMask;
	[SerializeField]
	private DownBorder downBorder;
	/// <summary>
	/// Balls won this turn, added to the gun by OnReady and counted in a checkpoint save before
	/// they are applied.
	/// </summary>
	private int ballsToIncrease = 0;
	[Range(0, 10)]
	public float DownBorderLiveTime = 10;
	/// <summary>
	/// Delay keeps polling while this is non-zero; it is reset to 0 on start and restart.
	/// </summary>
	[HideInInspector]
	public int CanContinue = 0;
	/// <summary>
	/// Handle of the pending delayed save, so only one save is ever scheduled; a new request stops
	/// the old one.
	/// </summary>
	private Coroutine saveCoroutine = null;
	/// <summary>
	/// Handle of the running Delay turn coroutine; NextTurn starts no second one while it is set,
	/// and Delay clears it when it ends.
	/// </summary>
	private Coroutine coroutineRestart = null;
	/// <summary>
	/// Status saved by Paused(true) and put back by Paused(false).
	/// </summary>
	private GameState.State lastGameState;

	public Enemy.gradients[] Gradients;
	public Vector3 LargeScale;
	public Vector3 NormalScale;
	public Vector3 SmallScale;
	public Transform Sparks;

	private void Awake()
	{
		EventManager.OnWait += OnWait;
		EventManager.OnReady += OnReady;
		EventManager.OnGameOver += OnGameOver;
		EventManager.OnBossDefeat += BossDefeat;
		EventManager.OnEnemyTriggerEnd += OnStepComplete;
		Application.targetFrameRate = 60;
		IAPManager.Instance.AddCallback(HandlePurchase);
		GameState.IsMobile = true;
		// The first launch only sets the flag and keeps the hand tutorial; on every later launch
		// the tutorial is hidden at once.
		if (!PlayerPrefsUtility.GetBool("IsFirstTime", false))
		{
			PlayerPrefsUtility.SetBool("IsFirstTime", true);
		}
		else
		{
			HandTutor.SetActive(false);
		}
	}
	public void StopHand()
	{
		HandTutor.SetActive(false);
	}
	void Start()
	{

		// The saved level is 0 when no in-progress state exists (the default, or after
		// DeleteState), so a fresh game starts then.
		if (GamePorgressSaver.GetStateLevel() != 0)
		{
			Continue();
			SuperManager.Instance.Gun.ReadyToGo();
		}
		else
		{
			RestartGame();
		}
		CanContinue = 0;
		SuperManager.Instance.ScoreManager.UpdateScore(GameState.Level - 1);
		SuperManager.Instance.GUIManager.OnScoreUpdate();
		string eventName = "StartGame";
		var eventValues = new System.Collections.Generic.Dictionary<string, object>();
		eventValues.Add("level", GameState.Level);
		eventValues.Add("ball", SkinContainer.Instance.GetCurrentDrone().Name);
		Analytics.CustomEvent(eventName, eventValues);
		if (DailyRewardController.Instance != null)
		{
			DailyRewardController.Instance.GetDailyReward();
		}
	}
	private void OnWait()
	{
		GameState.Status = GameState.State.WAIT;
	}
	private void OnReady()
	{
		// Clears the game-over latch for the new round and applies the pending balls exactly once.
		isGameOver = false;
		SuperManager.Instance.Gun.BallsCount += ballsToIncrease;
		ballsToIncrease = 0;
	}

	private void OnStepComplete()
	{
		SuperManager.Instance.Gun.ReadyToGo();
	}

	/// <summary>
	/// Deleting the saved state makes the next Start begin a new game. Paused(true) records NONE as
	/// the last status, so a plain unpause would bring back NONE.
	/// </summary>
	private void OnGameOver()
	{
		GamePorgressSaver.DeleteState();
		string eventName = "GameOver";
		var eventValues = new System.Collections.Generic.Dictionary<string, object>();
		eventValues.Add("level", GameState.Level);
		eventValues.Add("ball",
		                SkinContainer.Instance.GetCurrentDrone().Name);
		Analytics.CustomEvent(eventName, eventValues);
		GameState.Status = GameState.State.NONE;
		Paused(true);
	}

	public void CapsuleOpen()
	{
		Debug.LogError("NO CAPSULE IPEN IMPLEMENTATION");
	}

	public void SaveControlPoint()
	{
		// LevelCheckpoint defaults to 1, so the first call at any level saves. Later calls save
		// only when the level has not fallen below the stored checkpoint.
		if (GamePorgressSaver.LevelCheckpoint <= GameState.Level)
		{
			GamePorgressSaver.SaveControlPoint(SuperManager.Instance.Gun.BallsCount + ballsToIncrease, GameState.Level);
			SuperManager.Instance.GUIManager.CheckpointReached();
		}
	}

	/// <summary>
	/// Latch that makes TriggerGameOver fire once per round however often GameOver is called;
	/// OnReady resets it.
	/// </summary>
	private bool isGameOver = false;
	public void GameOver()
	{
		if (!isGameOver)
		{
			isGameOver = true;
			EventManager.TriggerGameOver();
		}
	}

	/// <summary>
	/// Resets bonuses, level, balls, boss and drone before Restart, so the restart event and the
	/// first save already see level 1 and StartBalls.
	/// </summary>
	public void RestartGame()
	{
		GameState.InvokedSecondChance = false;

		CanContinue = 0;
		ResetBonuses();
		GameState.Level = 1;
		ballsToIncrease = 0;
		SuperManager.Instance.Gun.BallsCount = StartBalls;
		SuperManager.Instance.BossController.ChooseBoss(GameState.Level);
		SuperManager.Instance.Gun.SetDrone(SkinContainer.Instance.GetCurrentDrone());
		Restart();
	}
	public void FieldBecameEmpty()
	{
		SuperManager.Instance.GUIManager.FieldBecameEmpty();
		AchievementManager.UnlockAchievment(AchievmentType.Cleaner);
		SuperManager.Instance.ScoreManager.AddCoins(CostManager.Instance.RewardEmptyField);
		SuperManager.Instance.GUIManager.CoinsUpdate();
	}
	public void StartFromControlPoint()
	{
		ResetBonuses();
		SuperManager.Instance.Gun.BallsCount = GamePorgressSaver.BallsCheckpoint;
		GameState.Level = GamePorgressSaver.LevelCheckpoint;
		SuperManager.Instance.BossController.ChooseBoss(GameState.Level);
		GameState.InvokedSecondChance = false;
		Restart();
	}
	public void SecondChance()
	{
		// When no video can be shown, a popup is displayed and CanPushOnlyBack is cleared.
		// Otherwise the result arrives later through OnCompleted or OnWithError, and both of them
		// clear it too.
		if (!FyberAds.Instance.ShowVideo(OnCompleted, OnWithError))
		{
			var popup = new MNPopup(StringGetTextExtension.Translate("Houston, we have a problem"), StringGetTextExtension.Translate("Cannot load content"));
			popup.AddAction("Ok", delegate ()
			{
				Debug.Log("Ok action callback");
			});
			popup.AddDismissListener(delegate ()
			{
				Debug.Log("dismiss listener");
			});
			popup.Show();
			SuperManager.Instance.GUIManager.CanPushOnlyBack = false;
		}
	}
	private void OnCompleted()
	{
		SuperManager.Instance.GUIManager.BeganSecondChance();
		AchievementManager.UnlockAchievment(AchievmentType.Immortal);
		InvokeSecondChance();
		Analytics.CustomEvent("WatchedSecondChance");
		GameState.InvokedSecondChance = true;
		SuperManager.Instance.Gun.ReadyVisible();
		SuperManager.Instance.GUIManager.CanPushOnlyBack = false;
	}
	private void OnWithError()
	{
		SuperManager.Instance.GUIManager.CanPushOnlyBack = false;
	}

	/// <summary>
	/// Time.timeScale 0 also freezes every WaitForSeconds coroutine here. Unpausing restores the
	/// remembered status rather than forcing READY.
	/// </summary>
	public void Paused(bool isPaused)
	{
		if (isPaused)
		{
			Time.timeScale = 0;
			lastGameState = GameState.Status;
			GameState.Status = GameState.State.PAUSED;
		}
		else
		{
			Time.timeScale = 1;
			GameState.Status = lastGameState;
		}
	}

	private bool bonusLineUpEnabled = false;
	public void BonusMoveLineUp()
	{
		bonusLineUpEnabled = true;
	}

	/// <summary>
	/// Does nothing while a turn coroutine is already running.
	/// </summary>
	public void NextTurn()
	{
		if (coroutineRestart == null)
		{
			coroutineRestart = StartCoroutine(Delay());
		}
	}

	public void BonusIncreaseGunBalls()
	{
		ballsToIncrease += 1;
	}

	public void BonusShowDownBorder()
	{
		downBorder.SetBonused();
	}

	public void BonusCollector()
	{
		// Counts an extra moving ball and raises the enemy-trigger event; BonusCollectorEnd raises
		// the matching end event, and Delay calls it once the turn settles.
		SuperManager.Instance.Gun.ballsInMoving++;
		EventManager.TriggerEnemyTrigger();
	}

	public void BonusCollectorEnd()
	{
		EventManager.TriggerEnemyTriggerEnd();
	}

	public void BonusAddCoins(int coins)
	{
		SuperManager.Instance.ScoreManager.AddCoins(coins);
		SuperManager.Instance.GUIManager.CoinsUpdate();
	}

	private bool bonusFreezeEnabled = false;
	/// <summary>
	/// FREEZE only sets a flag, which MoveLine reads. The other types switch gun features at once.
	/// Any other type is ignored. ResetBonuses clears the flags and the trajectory, hit-increase
	/// and improved-gun switches.
	/// </summary>
	public void EnabledDropDownBonus(DropDownObjectType type)
	{
		switch (type)
		{
			case DropDownObjectType.FREEZE: { bonusFreezeEnabled = true; break; }
			case DropDownObjectType.HITINCREASE: { SuperManager.Instance.Gun.SwitchHitIncrease(true); break; }
			case DropDownObjectType.TRAJECTORY: { SuperManager.Instance.Gun.SwitchTrajectory(true); break; }
			case DropDownObjectType.GUNUPGRADE: { SuperManager.Instance.Gun.ImprovedGun(true); SuperManager.Instance.Gun.SwitchTripple(); break; }
			default: { break; }
		}
	}

	private void Continue()
	{
		GameState.Level = GamePorgressSaver.GetStateLevel();
		SuperManager.Instance.Gun.BallsCount = GamePorgressSaver.GetStateBall();
		EnemyManager.Instance.ReestablishField();
		float gunPos = GamePorgressSaver.GetGunPos();
		// Only x comes from the save; y and z keep the gun's scene position.
		SuperManager.Instance.Gun.transform.position = new Vector3(gunPos, SuperManager.Instance.Gun.transform.position.y, SuperManager.Instance.Gun.transform.position.z);
		SuperManager.Instance.BossController.ChooseBoss(GameState.Level);
		ballsToIncrease = 0;
		SuperManager.Instance.Gun.SetDrone(SkinContainer.Instance.GetCurrentDrone());
		SuperManager.Instance.Gun.ReadyVisible();
	}
	public void ResetBonuses()
	{
		SuperManager.Instance.Gun.SwitchTrajectory(false);
		SuperManager.Instance.Gun.SwitchHitIncrease(false);
		bonusFreezeEnabled = false;
		bonusLineUpEnabled = false;
		SuperManager.Instance.Gun.ImprovedGun(false);
	}

	/// <summary>
	/// The save is scheduled first but waits in scaled time, so it runs one second after
	/// Paused(false) sets timeScale to 1. A running Delay is stopped and replaced so the new round
	/// gets its own turn cycle.
	/// </summary>
	private void Restart()
	{
		SaveFromCheckpoint();
		Paused(false);
		ballsToIncrease = 0;
		EventManager.TriggerGameRestart();
		if (coroutineRestart != null)
			StopCoroutine(coroutineRestart);
		coroutineRestart = StartCoroutine(Delay());
		EventManager.TriggerOnReady();
		downBorder.Switch(false);
	}

	/// <summary>
	/// WaitForSecondsRealtime lets the three vibrations, 0.5 s apart, run even while timeScale is
	/// 0.
	/// </summary>
	IEnumerator vibro()
	{
		for (int i = 0; i < 3; i++)
		{
			Handheld.Vibrate();
			yield return new WaitForSecondsRealtime(0.5f);
		}
	}
	private void BossDefeat()
	{
		StartCoroutine(vibro());
	}

	/// <summary>
	/// After a game over the remembered status is NONE, so Paused(false) restores NONE and the next
	/// line must set READY explicitly. Two MoveUp events push the enemy field back before play
	/// resumes.
	/// </summary>
	private void InvokeSecondChance()
	{
		EventManager.TriggerMoveUp();
		EventManager.TriggerMoveUp();
		EventManager.TriggerOnReady();
		Paused(false);
		GameState.Status = GameState.State.READY;
	}
	private void HandlePurchase(string id)
	{
		for (int i = 0; i < InAppPanelManager.Instance.GetProductLen(); i++)
		{
			// Every product whose id matches exactly adds its reward; the coin label is refreshed
			// even when nothing matched.
			if (string.Equals(id, InAppPanelManager.Instance.GetProductId(i), StringComparison.Ordinal))
			{
				SuperManager.Instance.ScoreManager.AddCoins(InAppPanelManager.Instance.GetDataProduct(i).Reward);
				Debug.Log("You bought some coins");
			}
		}
		SuperManager.Instance.GUIManager.CoinsUpdate();
	}

	/// <summary>
	/// Counts cells holding a collider on EnemyMask; true only when all Cols × Row cells are empty.
	/// </summary>
	private bool isFieldEmpty()
	{
		int count = 0;
		for (int c = 0; c < Field.Cols; c++)
		{
			for (int r = 0; r < Field.Row; r++)
			{
				var field = Field.ObjectFromFieldPos(c, r, EnemyMask);
				if (field != null)
				{
					count++;
				}
			}
		}
		return count == 0;
	}
	private void SaveCurrentGame()
	{
		// Status NONE means the game is over, so the saved state is removed instead. While a boss
		// is on the field no save is made and the previous one stays.
		if (GameState.Status != GameState.State.NONE)
		{
			if (!Spawner.Instance.BossOnField)
			{
				if (saveCoroutine != null)
					StopCoroutine(saveCoroutine);
				saveCoroutine = StartCoroutine(save());
			}
		}
		else
		{
			GamePorgressSaver.DeleteState();
		}
	}
	private void SaveFromCheckpoint()
	{
		if (saveCoroutine != null)
			StopCoroutine(saveCoroutine);
		saveCoroutine = StartCoroutine(save());
	}
	/// <summary>
	/// With neither bonus the score is updated and the enemies move down. With line-up they move up
	/// instead. With freeze alone nothing moves. Neither flag is cleared here, only in
	/// ResetBonuses, so an active bonus applies on every later turn.
	/// </summary>
	private void MoveLine()
	{
		if (!bonusFreezeEnabled && !bonusLineUpEnabled)
		{
			SuperManager.Instance.ScoreManager.UpdateScore(GameState.Level);
			EnemyManager.Instance.MoveDown();
		}
		else if (bonusLineUpEnabled)
		{
			EventManager.TriggerMoveUp();
		}
	}

	private void OnDisable()
	{
		EventManager.OnWait -= OnWait;
		EventManager.OnReady -= OnReady;
		EventManager.OnGameOver -= OnGameOver;
		EventManager.OnBossDefeat -= BossDefeat;
		EventManager.OnEnemyTriggerEnd -= OnStepComplete;
	}

	public GameObject HandTutor;
	/// <summary>
	/// Writes every cell, using NONE and 0 for empty cells or objects without a FieldObject, so no
	/// cell from an older save survives; PlayerPrefs.Save then flushes to disk.
	/// </summary>
	private void SaveState()
	{
		GamePorgressSaver.SaveState(SuperManager.Instance.Gun.BallsCount, GameState.Level);
		GamePorgressSaver.SaveGunPos(SuperManager.Instance.Gun.transform.position.x);
		for (int i = 0; i < Field.Row; i++)
		{
			for (int j = 0; j < Field.Cols; j++)
			{
				var field = Field.ObjectFromFieldPos(j, i, Mask);
				if (field != null)
				{
					var fieldObject = field.GetComponent<FieldObject>();
					if (fieldObject != null)
					{
						GamePorgressSaver.SaveFieldCell(j, i, fieldObject.Type, fieldObject.Count);
					}
					else
					{
						GamePorgressSaver.SaveFieldCell(j, i, ObjectType.NONE, 0);
					}
				}
				else
				{
					GamePorgressSaver.SaveFieldCell(j, i, ObjectType.NONE, 0);
				}
			}
		}
		PlayerPrefs.Save();
	}


	/// <summary>
	/// Waits one second of scaled time before writing, then clears the handle so later saves can be
	/// scheduled.
	/// </summary>
	IEnumerator save()
	{
		yield return new WaitForSeconds(1);
		SaveState();
		saveCoroutine = null;
	}

	/// <summary>
	/// Polls every 0.01 s until CanContinue is 0 and the gun has stopped, then ends the collector
	/// and moves the line. After a game over (status NONE) the wait, the save and the leaderboard
	/// are skipped. Status is READY on exit either way.
	/// </summary>
	IEnumerator Delay()
	{
		EventManager.TriggerEndMove();
		while (CanContinue != 0 || SuperManager.Instance.Gun.IsMoving)
		{
			yield return new WaitForSeconds(0.01f);
		}
		BonusCollectorEnd();
		MoveLine();
		if (GameState.Status != GameState.State.NONE)
		{
			yield return new WaitForSeconds(0.6f);
			GameState.Status = GameState.State.READY;
			SuperManager.Instance.Gun.ReadyVisible();
			// An empty field keeps moving down every 0.6 s until at least one enemy cell is
			// occupied.
			while (isFieldEmpty())
			{
				EnemyManager.Instance.MoveDown();
				yield return new WaitForSeconds(0.6f);
			}
			SaveCurrentGame();
			if (LeaderboardManager.Instance != null)
				LeaderboardManager.Instance.AddScoreToLeaderBoard(GameState.Level);
		}
		GameState.Status = GameState.State.READY;
		coroutineRestart = null;
	}

	private void OnApplicationQuit()
	{
		// WAIT is set by the OnWait event, so quitting in that state is reported as its own
		// analytics event.
		if (GameState.Status == GameState.State.WAIT)
		{
			Analytics.CustomEvent("UsedCheat");
		}
	}
}
