/*
 * Configures Unity Analytics and Google Analytics from inspector flags when the state is entered.
 * The first instance entered becomes the static Instance. DoInitializeFirebase sets gender, shows
 * the first child object only when the Google flag is on, then sends the user id and birth year to
 * each enabled service. Exceptions are logged, and the action still finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Analytics;
using System;

public class InitializeAnalytics : FsmStateAction
{
	public FsmBool useGoogleAnalytics;
	public FsmBool useUnityAnalytics;
	public FsmBool useFirebaseAnalytics;
	public FsmInt userBirthYear;
	public Gender userGender;


	[SerializeField]
	public UserProperty[] userProperties;


	static InitializeAnalytics _initializeAnalytics = null;

	public static InitializeAnalytics Instance
	{
		get { return _initializeAnalytics; }
	}

	public string userId
	{
		get {
			// Returns "-100" when no player is loaded, so the non-empty check below passes in that
			// case as well.
			return ValueUtility.Instance.GetPlayer == null ? "-100" : ValueUtility.Instance.GetPlayer.PlayerId.ToString();
		}
	}


	public override void OnEnter()
	{

		if(_initializeAnalytics == null){
			_initializeAnalytics = this;
		}
		try{
			DoInitializeFirebase();
		}catch(Exception x) {
			Debug.LogError(x.Message);
		}
		this.Finish();

	}
	public void DoInitializeFirebase()
	{

		if (useFirebaseAnalytics.Value) {
			StaticValue.GetAdminID (dict => {
				string adminEmail;
				if(dict.TryGetValue("AdminID", out adminEmail))
				{
				}

			});
		}
		if (useUnityAnalytics.Value)
		{
			UnityEngine.Analytics.Analytics.SetUserGender (userGender);
		}
		// GetChild(0) throws when the owner has no child; the catch in OnEnter logs this, and the
		// user id and birth year steps are skipped.
		Fsm.GameObject.transform.GetChild(0).gameObject.SetActive(useGoogleAnalytics.Value);
		if (!string.IsNullOrEmpty (userId)) {
			if (useFirebaseAnalytics.Value) {
			}
			if (useUnityAnalytics.Value)
			{
				UnityEngine.Analytics.Analytics.SetUserId(userId);
			}
			if (useGoogleAnalytics.Value)
			{
				Analytics.gua.setUserID(userId);
				Analytics.gua.appVersion = InitMarketBehavior.Instance.VersionCode.ToString();
			}
		}
		if (userBirthYear.Value > 0) {
			if (useFirebaseAnalytics.Value) {
			}
			if (useUnityAnalytics.Value)
			{
				UnityEngine.Analytics.Analytics.SetUserBirthYear(userBirthYear.Value);
			}
			if (useGoogleAnalytics.Value)
			{
			}
		}

	}


	public override void OnExit()
	{
		useUnityAnalytics = false;
		useFirebaseAnalytics = false;
		userBirthYear = new FsmInt {Value = -1};
		userProperties = null;
		userGender = Gender.Male;
	}
}
