using System;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardManager : MonoBehaviour
{
	string leaderboard;
	public static LeaderboardManager Instance;

	void Awake()
	{
		Instance = Instance ?? this;
		DontDestroyOnLoad(transform.gameObject);
		Load();
	}
	
	public void Load()
    {
        #if UNITY_ANDROID

		leaderboard = "LEADERBOARD_ID_PLACEHOLDER";
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();
        #endif

		Social.localUser.Authenticate(onProcessAuthentication);
	}

	void onProcessAuthentication (System.Boolean success)
	{
    }

	public void ShowLeaderBoard ()
	{
		#if UNITY_ANDROID
		((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboard);
		#endif
	}

	public void AddScoreToLeaderBoard(int score)
	{
		#if UNITY_ANDROID
		if (!Social.localUser.authenticated)
			return;
			
		Social.ReportScore(score, this.leaderboard, success =>
		{
			if(success)
				Debug.Log("Update Score Success");
			else
				Debug.Log("Update Score Fail");
			});
		#endif
	}
}
