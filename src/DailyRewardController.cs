using Assets.UTime;
using System;
using UnityEngine;

public class DailyRewardController : MonoBehaviour {

	public static DailyRewardController Instance;

	/// <summary>
	/// How many days can be
	/// </summary>
	[Tooltip("How many days can be")]
	public int DaysToRepeat = 7;

	/// <summary>
	/// Use local time instead network
	/// </summary>
	[Tooltip("Use local time instead network")]
	public bool IsUsingLocalTime;



	/// <summary>
	/// Event raised when DailyRewardController successfully downloaded time
	/// </summary>
	public static event TimeEvent OnTimeDownloaded;

	/// <summary>
	/// Event raised when DailyRewardController cannot download time
	/// </summary>
	public static event TimeEvent OnThrewError;

	/// <summary>
	/// Status represents the current day is in comparison to last reward day
	/// </summary>
	public enum Status
	{
		/// <summary>
		/// It means that this day has already passed
		/// </summary>
		PAST,
		/// <summary>
		/// It means that this day is NOW
		/// </summary>
		NOW,
		/// <summary>
		/// It means that this day is next day or something
		/// </summary>
		FUTURE,
		/// <summary>
		/// It means that the user can get reward today and already got it
		/// </summary>
		NOWPAST
	}

	/// <summary>
	/// Delegate for event
	/// </summary>
	public delegate void TimeEvent();

	private DateTime? lastRewardedTime;
	private int dayNumber;
	private DateTime now;
	private bool canUserGetReward;
	private int dayToGetReward;

	private const string dayNumberString = "DAYSCOUNT";
	private const string lastRewardedTimeString = "LASTREWARDEDTIME";

	bool canLoad;

	/// <summary>
	/// Persists across scenes. The time request starts immediately, but results are applied only
	/// when GetDailyReward is called after the callback.
	/// </summary>
	private void Awake()
	{
		Instance = Instance ?? this;
		DontDestroyOnLoad(Instance.gameObject);
		UTime.GetUtcTimeAsync(TimeGetCallback);
	}

	/// <summary>
	/// Check for giving daily reward
	/// </summary>
	public void GetDailyReward()
	{
		if (canLoad)
		{
			TriggerTimeDownloaded();
		}
	}

	/// <summary>
	/// Get current item status
	/// </summary>
	public Status GetItemInfo(int thisDayNum)
	{

		Status st = Status.PAST;
		// Compares the calendar slot with the streak day the reward is due for.
		int res = thisDayNum - dayToGetReward;

		if (res == 0)
		{
			if (canUserGetReward)
			{
				st = Status.NOW;
			}
			else
			{
				st = Status.NOWPAST;
			}
		}
		else if (res > 0)
		{
			st = Status.FUTURE;
		}
		else
		{
			st = Status.PAST;
		}

		return st;
	}

	/// <summary>
	/// Save reward data
	/// </summary>
	public void GetReward()
	{
		Save();
	}

	private void TimeGetCallback(bool success, string error, DateTime time)
	{
		// On a network failure, canLoad stays false, so GetDailyReward does nothing.
		if (!IsUsingLocalTime)
		{
			if (success)
			{
				now = time;
			}
			else
			{
				TriggerThrewError();
				return;
			}
		}
		else
		{
			now = System.DateTime.Now;
		}

		canLoad = true;
	}

	private void TriggerTimeDownloaded()
	{
		Load();
		if (OnTimeDownloaded != null)
		{
			OnTimeDownloaded();
		}
	}

	private void TriggerThrewError()
	{
		if (OnThrewError != null)
		{
			OnThrewError();
		}
	}

	private void Save()
	{
		dayNumber++;
		// Wraps after DaysToRepeat days. Example: with 7, the value goes 5 → 6 → 0, one for each
		// calendar cell numbered from zero.
		dayNumber = dayNumber >= DaysToRepeat ? 0 : dayNumber;
		PlayerPrefs.SetInt(dayNumberString, dayNumber);
		PlayerPrefsUtility.SetDateTime(lastRewardedTimeString, now);
	}

	private void Load()
	{
		dayNumber = PlayerPrefs.GetInt(dayNumberString, 0);
		if (PlayerPrefs.HasKey(lastRewardedTimeString))
		{
			lastRewardedTime = PlayerPrefsUtility.GetDateTime(lastRewardedTimeString, DateTime.MinValue);
		}
		else
		{
			lastRewardedTime = null;
		}

		bool isStreakReset = false;

		if (lastRewardedTime != null)
		{
			dayToGetReward = dayNumber;
			// A reward claimed yesterday continues the streak.
			if (now.Date.AddDays(-1) == lastRewardedTime.Value.Date)
			{
				canUserGetReward = true;
			}
			else if (now.Date == lastRewardedTime.Value.Date)
			{
				canUserGetReward = false;
			}
			else
			{
				// A gap of more than one day, or a clock behind the saved date, resets the streak.
				dayNumber = 0;
				dayToGetReward = 0;
				canUserGetReward = false;
				isStreakReset = true;
			}
		}
		else
		{
			dayNumber = 0;
			dayToGetReward = 0;
			isStreakReset = true;
			canUserGetReward = false;
		}

		if (canUserGetReward && !isStreakReset)
		{
			RewardObject.Instance.ThisDayCanBeRewarded(dayNumber + 1);
		}

		// Saves a reset streak at once; this runs dayNumber++, so the stored day becomes 1 while
		// dayToGetReward stays 0.
		if (!canUserGetReward && isStreakReset)
		{
			Save();
		}
	}
}
