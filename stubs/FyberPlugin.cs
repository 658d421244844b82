// Stand-in for the Fyber ads plug-in (FyberPlugin). Not the ad service: a requested rewarded video
// or offer wall becomes available on the next frame; Start() plays it, which is printed, and it
// finishes on the next frame with CLOSE_FINISHED; a virtual currency request answers a delta of 0.
using System;
using UnityEngine;

namespace FyberPlugin
{
    /// <summary>
    /// Every result reaches the game through the static FyberCallback delegates. Request posts
    /// AdAvailable or VirtualCurrencySuccess to PlayerLoop, and Ad.Start calls AdStarted at once
    /// and posts AdFinished. A posted action reads its delegate only when it runs, so a handler
    /// assigned before then is still reached. No error delegate is ever raised here, unlike the
    /// service, and Reset clears all eight delegates.
    /// </summary>
    public enum AdFormat { REWARDED_VIDEO, OFFER_WALL }
    public enum AdStatus { OK, ERROR }

    public class Ad
    {
        public AdFormat AdFormat { get; internal set; }

        public void Start()
        {
            Player.Print("ad " + AdFormat + " played");
            FyberCallback.AdStarted?.Invoke(this);
            PlayerLoop.Post(() => FyberCallback.AdFinished?.Invoke(new AdResult { AdFormat = AdFormat, Status = AdStatus.OK, Message = "CLOSE_FINISHED" }));
        }
    }

    public class AdResult
    {
        public AdFormat AdFormat { get; internal set; }
        public AdStatus Status { get; internal set; }
        public string Message { get; internal set; }
    }

    public class RequestError
    {
        public string Description { get; internal set; }
    }

    public class VirtualCurrencyResponse
    {
        public double DeltaOfCoins { get; internal set; }
        public string LatestTransactionId { get; internal set; } = "";
        public string CurrencyId { get; internal set; } = "coins";
        public string CurrencyName { get; internal set; } = "coins";
        public bool DefaultCurrency { get; internal set; } = true;
    }

    public class VirtualCurrencyErrorResponse
    {
        public string Type { get; internal set; }
        public string Code { get; internal set; }
        public string Message { get; internal set; }
    }

    public static class FyberCallback
    {
        public static Action<string> NativeError;
        public static Action<Ad> AdAvailable;
        public static Action<AdFormat> AdNotAvailable;
        public static Action<RequestError> RequestFail;
        public static Action<Ad> AdStarted;
        public static Action<AdResult> AdFinished;
        public static Action<VirtualCurrencyResponse> VirtualCurrencySuccess;
        public static Action<VirtualCurrencyErrorResponse> VirtualCurrencyError;

        internal static void Reset()
        {
            NativeError = null; AdAvailable = null; AdNotAvailable = null; RequestFail = null;
            AdStarted = null; AdFinished = null; VirtualCurrencySuccess = null; VirtualCurrencyError = null;
        }
    }

    public class Fyber
    {
        public static Fyber With(string appId) => new Fyber();
        public Fyber WithSecurityToken(string token) => this;
        public Fyber Start() => this;
    }

    public static class IntegrationAnalyzer
    {
        public static void ShowTestSuite() => Player.Print("ads test suite shown");
    }

    public abstract class AdRequester<T> where T : AdRequester<T>
    {
        internal abstract AdFormat Format { get; }
        public void Request() => PlayerLoop.Post(() => FyberCallback.AdAvailable?.Invoke(new Ad { AdFormat = Format }));
    }

    public class RewardedVideoRequester : AdRequester<RewardedVideoRequester>
    {
        internal override AdFormat Format => AdFormat.REWARDED_VIDEO;
        public static RewardedVideoRequester Create() => new RewardedVideoRequester();
        public RewardedVideoRequester NotifyUserOnCompletion(bool notify) => this;
    }

    public class OfferWallRequester : AdRequester<OfferWallRequester>
    {
        internal override AdFormat Format => AdFormat.OFFER_WALL;
        public static OfferWallRequester Create() => new OfferWallRequester();
        public OfferWallRequester CloseOnRedirect(bool close) => this;
    }

    public class VirtualCurrencyRequester
    {
        public static VirtualCurrencyRequester Create() => new VirtualCurrencyRequester();
        public VirtualCurrencyRequester NotifyUserOnReward(bool notify) => this;
        public void Request() => PlayerLoop.Post(() => FyberCallback.VirtualCurrencySuccess?.Invoke(new VirtualCurrencyResponse()));
    }
}
