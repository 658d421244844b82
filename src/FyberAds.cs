using System;
using System.Collections;
using FyberPlugin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single Fyber entry point: keeps at most one loaded rewarded video and one offer wall, and routes
/// their results to the callbacks of the latest Show call.
/// </summary>
public class FyberAds : MonoBehaviour 
{
	#region Variables

	public bool ShowTestSuite;
	public static FyberAds Instance;

    public string SecurityTokenIos = string.Empty;
    public string SecurityTokenAndroid = string.Empty;
    public string AppIDIos = string.Empty;
    public string AppIDAndroid = string.Empty;

	private string AppID;
	private string SecurityToken;
	private Ad rewardedVideoAd;
	private Ad offerWallAd;
	private Action onCompleteVideo;
	private Action onErrorVideo;
	private Action<double> OnCompleteOfferWall;
	private Action OnErrorOfferWall;
    private OfferWallRequester mOfferWallRequester;
    private VirtualCurrencyRequester mRequester;
	private bool mute;

	#endregion
    
	/// <summary>
	/// Method called at the begining for initializing singleton, IDs
	/// and SDK.
	/// </summary>
	void Awake()
	{
		// The first living instance wins; later instances still initialize the SDK and subscribe to
		// callbacks.
		if (Instance == null) Instance = this;
		bool ios = Application.platform == RuntimePlatform.IPhonePlayer;
		AppID = ios ? AppIDIos : AppIDAndroid;
		SecurityToken = ios ? SecurityTokenIos : SecurityTokenAndroid;
		Initialize();

	}

    /// <summary>
    /// Requests currency once and then only waits; it does not repeat.
    /// </summary>
    private IEnumerator CurrencyChecker(){
        CurrencyRequest();
        yield return new WaitForSecondsRealtime (10f);
    }

	void Start(){

		CurrencyRequest ();
	}

	#region Show Ads

	/// <summary>
	/// Try to show the rewarded video ad if it has been loaded.
	/// </summary>
	/// <returns>The whether the video ad is shown.</returns>
	public bool ShowVideo(Action OnCompleteCallback, Action OnWithErrorCallback)
	{
		// Callbacks are stored even when no ad is ready, so they replace those of any earlier
		// call.
		onCompleteVideo = OnCompleteCallback;
		onErrorVideo = OnWithErrorCallback;
		if (rewardedVideoAd != null) {
			rewardedVideoAd.Start();
			// Cleared at once so the same Ad object is not started twice; a new one arrives
			// through OnAdAvailable.
			rewardedVideoAd = null;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Try to show the offer wall ad if it has been loaded.
	/// </summary>
	public void ShowOfferWall(Action<double> ok, Action notOk)
	{
        // Polls the currency balance before opening the wall so coins already earned are paid out.
        CurrencyRequest ();
		OnCompleteOfferWall = ok;
		OnErrorOfferWall = notOk;
		if (offerWallAd != null) {
			offerWallAd.Start();
			offerWallAd = null;
		}
	}

	#endregion
	/// <summary>
	/// Initializes the Fyber API and request the ads.
	/// </summary>
	private void Initialize()
	{
		//Initialize the Fyber SDK.

		Fyber.With(AppID).WithSecurityToken(SecurityToken).Start();
        //Requests the offer wall.
        mOfferWallRequester = OfferWallRequester.Create().CloseOnRedirect(true);
        mOfferWallRequester.Request();
		if (ShowTestSuite){
			IntegrationAnalyzer.ShowTestSuite();
		}
        this.mRequester = VirtualCurrencyRequester.Create()
			.NotifyUserOnReward(true);
		mRequester.Request();

           
            // The first rewarded video request is delayed 10 seconds after SDK start.
            StartCoroutine(StartLoadingRewardDelay(10f));
}

    private IEnumerator StartLoadingRewardDelay(float delay){

        yield return new WaitForSecondsRealtime (delay);
        RewardedVideoRequester.Create()
            .NotifyUserOnCompletion(false)
            .Request();

    }

	#region Subscription/Unsubscription to Events

	#region Subscription to events

	/// <summary>
	/// Raises the enable event. Subscribe to events
	/// </summary>
	void OnEnable()
	{
		FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable += OnAdAvailable;
		FyberCallback.AdNotAvailable += OnAdNotAvailable;
		FyberCallback.RequestFail += OnRequestFail;
		FyberCallback.AdStarted += OnAdStarted; 
		FyberCallback.AdFinished += OnAdFinished;

        FyberCallback.VirtualCurrencySuccess += OnCurrencyResponse;
        FyberCallback.VirtualCurrencyError += OnCurrencyErrorResponse;
	}

	#endregion

	#region Unsubscription from events

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable -= OnAdAvailable;
		FyberCallback.AdNotAvailable -= OnAdNotAvailable;
		FyberCallback.RequestFail -= OnRequestFail;
		FyberCallback.AdStarted -= OnAdStarted; 
		FyberCallback.AdFinished -= OnAdFinished;

        FyberCallback.VirtualCurrencySuccess -= OnCurrencyResponse;
        FyberCallback.VirtualCurrencyError -= OnCurrencyErrorResponse;
	}
	#endregion

	#endregion

	/// <summary>
	/// Raises the native exception received from SDK event. It notifies every time the Fyber plugin
	/// throws a native exception. Check the log file to see if there is any important 
	/// error message that needs your attention.
	/// </summary>
	/// <param name="message">Message with the error that was throw.</param>
	void OnNativeExceptionReceivedFromSDK(string message)
	{
		Debug.LogError(string.Format("[FyberAds] {0}", message));
	}
	
	/// <summary>
	/// Raises the ad available event. It notifies every time an ad is available.
	/// </summary>
	/// <param name="ad">Ad information.</param>
	void OnAdAvailable(Ad ad)
	{
        // Each format is cached separately, so a video and an offer wall can both be ready at
        // once.
        if (ad.AdFormat == AdFormat.REWARDED_VIDEO)
        {
			rewardedVideoAd = ad;
        }
        if (ad.AdFormat == AdFormat.OFFER_WALL)
        {
			offerWallAd = ad;
        }
    }
	
	/// <summary>
	/// Raises the ad not available event. It notifies every time an ad is not available.
	/// </summary>
	/// <param name="adFormat">Ad format.</param>
	void OnAdNotAvailable(AdFormat adFormat)
	{
		Debug.LogError(string.Format("[FyberAds] {0}","Ads not aviable"));
        if (adFormat == AdFormat.REWARDED_VIDEO)
        {
			rewardedVideoAd = null;
			StartCoroutine(StartLoadingRewardDelay(5f));
        }
        if (adFormat == AdFormat.OFFER_WALL)
        {
			offerWallAd = null;
        }
    }

	/// <summary>
	/// Raises the request fail event. It notifies every times an ad request fail with a description
	/// of the error.
	/// </summary>
	/// <param name="error">Ad description error.</param>
	void OnRequestFail(RequestError error)
	{
		Debug.LogError("[FyberAds] OnRequestError: " + error.Description);
      
        // Any failed request, whatever its format, schedules another rewarded video request 5
        // seconds later.
        StartCoroutine(StartLoadingRewardDelay(5f));
    }

	// Is called every time an ad is displayed. Added Sound Off
	private void OnAdStarted(Ad ad)
	{
		// Saves the player's mute setting so OnAdFinished can restore it after forcing mute during
		// the ad.
		mute = AudioManager.Instance.Mute;
		AudioManager.SelectMute (true);
        if (ad.AdFormat == AdFormat.REWARDED_VIDEO)
        {
			rewardedVideoAd = null;
        }
        if (ad.AdFormat == AdFormat.OFFER_WALL)
        {
			CurrencyRequest ();
			offerWallAd = null;
        }
    }

	// Is called every time an ad is closed. Restores the previous mute state
	private void OnAdFinished(AdResult result)
	{
		AudioManager.SelectMute(mute);
		if(result.AdFormat == AdFormat.REWARDED_VIDEO)
		{
            // Reloads the next video one second after any close, whatever the result.
            StartCoroutine(StartLoadingRewardDelay(1f));
            Debug.Log("[FyberAds] Rewarded video closed with result: " + result.Status + " and message: " + result.Message);
			switch(result.Status)
			{
			case AdStatus.OK:
				switch(result.Message)
				{
				// Only the exact "CLOSE_FINISHED" message counts as a completed view; any other OK
				// message goes to the error callback.
				case "CLOSE_FINISHED":
					VideoCloseFinished();
					break;
				default:
					VideoCloseWithError();
					break;
				}
				break;
			case AdStatus.ERROR:
				VideoCloseWithError();
				break;
			default:
				break;
			}
		}

		if(result.AdFormat == AdFormat.OFFER_WALL)
		{
			Debug.Log("Ofw closed with result: " + result.Status + " and message: " + result.Message);
            mOfferWallRequester.Request();
		}
	}

	/// <summary>
	/// Raises the virtual currency respose event.
	/// It notifies every time a request for currency delta is successfull and adds the coins.
	/// </summary>
	/// <param name="response">Response.</param>
    public void OnCurrencyResponse(VirtualCurrencyResponse response)
    {
        Debug.Log("Delta of coins: " + response.DeltaOfCoins + ". "
            + "Transaction ID: " + response.LatestTransactionId + ".\n"
            + "Curreny ID: " + response.CurrencyId + ". "
            + "Currency Name: " + response.CurrencyName + ". "
            + "Is the default currency?: " + response.DefaultCurrency);
        
			// The delta is cast to int, so any fractional part is dropped before it is added to
			// coins.
			SuperManager.Instance.ScoreManager.AddCoins((int)response.DeltaOfCoins);		
		
        SuperManager.Instance.GUIManager.CoinsUpdate();
		if (OnCompleteOfferWall != null) {
			OnCompleteOfferWall (response.DeltaOfCoins);
		}
    }

    public void CurrencyRequest()
    {
        mRequester.Request();
    }

	/// <summary>
	/// Raises the virtual currency error response event.
	/// It notifies every time a request for currency delta fails.
	/// </summary>
	/// <param name="vcsError">Error description.</param>
	public void OnCurrencyErrorResponse(VirtualCurrencyErrorResponse vcsError)
    {
        Debug.Log(string.Format("Delta of coins request failed.\nError Type: {0}\nError Code: {1}\nError Message: {2}",
            vcsError.Type, vcsError.Code, vcsError.Message));
		// Currency errors go to the offer wall error callback, whatever triggered the request.
		if (OnErrorOfferWall != null) {
			OnErrorOfferWall ();
		}
    }

	private void VideoCloseFinished()
	{
		if(onCompleteVideo != null)
		{
			onCompleteVideo();
		}
	}

	private void VideoCloseWithError()
	{
		if(onErrorVideo != null)
		{
			onErrorVideo();
		}
	}
}
