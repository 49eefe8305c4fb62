/*
 * Starts Fyber on Start, listens to its static callbacks while enabled, and shows ads as soon as
 * they become available. OnAdClicked sends an offer wall or rewarded video request. The SDK
 * answers through OnAdAvailable, which stores the ad and shows it at once, or through
 * OnAdNotAvailable, which clears the stored slot. Currency results and request failures are only
 * logged.
 */
using System;
using FyberPlugin;

using UnityEngine;
using UnityEngine.UI;

public class FyberHandler : MonoBehaviour {

	/// <summary>
	/// Each field holds an ad between its availability callback and its Start call; the Show
	/// methods null it after starting, so each ad is started once.
	/// </summary>
	private Ad rewardedVideoAd = null;
	private Ad offWallAd = null;

	private void Start ()
    {
		// App ID. Validate App ID changing this field.
		string appId = "YOUR_FYBER_APP_ID";

		//app starting
		Fyber.With ( appId ).WithUserId ( ValueUtility.Instance.GetPlayer.PlayerId.ToString() ).Start();
    }
   

    // Update is called once per frame
    void Update () {
		
	}


	/// <summary>
	/// Each subscription is mirrored in OnDisable, so a disabled handler is no longer called by the
	/// static events.
	/// </summary>
	void OnEnable()
	{
		FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable += OnAdAvailable;
		FyberCallback.AdNotAvailable += OnAdNotAvailable;
		FyberCallback.RequestFail += OnRequestFail;
		FyberCallback.VirtualCurrencySuccess += OnCurrencyResponse;
		FyberCallback.VirtualCurrencyError += OnCurrencyErrorResponse;
	}

	void OnDisable ()
	{
		FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable -= OnAdAvailable;
		FyberCallback.AdNotAvailable -= OnAdNotAvailable;
		FyberCallback.RequestFail -= OnRequestFail;
		FyberCallback.VirtualCurrencySuccess -= OnCurrencyResponse;
		FyberCallback.VirtualCurrencyError -= OnCurrencyErrorResponse;
	}

	public void OnCurrencyResponse (VirtualCurrencyResponse response)
	{
		Debug.Log(String.Format("Delta of coins: {0}. Transaction ID: {1}.\nCurreny ID: {2}. Currency Name: {3}",
				response.DeltaOfCoins, response.LatestTransactionId, response.CurrencyId, response.CurrencyName));
	}
	
	public void OnCurrencyErrorResponse (VirtualCurrencyErrorResponse vcsError)
	{
		Debug.Log(String.Format("Delta of coins request failed.\nError Type: {0}\nError Code: {1}\nError Message: {2}",
				vcsError.Type, vcsError.Code, vcsError.Message));
	}
	
	/// <summary>
	/// Only these two formats clear a slot; other formats are ignored.
	/// </summary>
	void OnAdNotAvailable (AdFormat adFormat)
	{
		switch ( adFormat )
		{
		case AdFormat.REWARDED_VIDEO:
			this.rewardedVideoAd = null;
			break;
		case AdFormat.OFFER_WALL:
			this.offWallAd = null;
			break;
		}
	}
	
	void OnRequestFail (RequestError error)
	{
		Debug.Log ("OnRequestError: " + error.Description);
	}
	
	void OnAdAvailable(Ad ad)
	{
		switch ( ad.AdFormat )
		{
		case AdFormat.OFFER_WALL:
			this.offWallAd = ad;
			this.ShowOfferWall ();
			break;
		case AdFormat.REWARDED_VIDEO:
			this.rewardedVideoAd = ad;
			this.ShowVideo ();
			break;
		}
	}
	
	public void ShowVideo ()
	{
		if ( this.rewardedVideoAd != null )
		{
			this.rewardedVideoAd.Start ();
			this.rewardedVideoAd = null;
		}
	}
	
	public void ShowOfferWall ()
	{
		if ( this.offWallAd != null )
		{
			this.offWallAd.Start ();
			this.offWallAd = null;
		}
	}
	public void OnAdClicked(string adType)
	{
		// Only "offerWall" and "video" start a request, and any other string does nothing. The
		// video request asks the SDK to notify the user on completion.
		switch (adType) {
		case "offerWall":
			OfferWallRequester.Create ().Request();
			break;
		case "video":
			RewardedVideoRequester.Create ().NotifyUserOnCompletion(true).Request();
			break;
		}
	}
	// Called when native exceptions arrive from the underlying SDK.
	public void OnNativeExceptionReceivedFromSDK(string message)
	{
	}
}
