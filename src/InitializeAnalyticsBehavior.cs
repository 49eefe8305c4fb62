/*
 * Does the same analytics setup as the PlayMaker action, but reads plain inspector fields and runs
 * once from Start. The first instance to start becomes the static Instance, and later instances
 * still apply their own settings. Unity Analytics gets gender, user id and birth year. Google
 * Analytics gets the user id and app version, and the first child object is shown only when Google
 * Analytics is on.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System;

	public class InitializeAnalyticsBehavior : MonoBehaviour
	{
		public bool useGoogleAnalytics;
		public bool useUnityAnalytics;
		public bool useFirebaseAnalytics;
		public int userBirthYear;
		public Gender userGender; 


		[SerializeField]
		public UserProperty[] userProperties;


		static InitializeAnalyticsBehavior _initializeAnalytics = null;

		public static InitializeAnalyticsBehavior Instance
		{
			get { return _initializeAnalytics; }
		}

		public string userId
		{
			get {
				return ValueUtility.Instance.GetPlayer == null ? "-100" : ValueUtility.Instance.GetPlayer.PlayerId.ToString();
			}
		}


		void Start()
		{

			if(_initializeAnalytics == null){
				_initializeAnalytics = this;
			}
			try{
				DoInitializeFirebase();
			}catch(Exception x) {
				Debug.LogError(x.Message);
			}

		}
		public void DoInitializeFirebase()
		{

			if (useFirebaseAnalytics) {
				StaticValue.GetAdminID (dict => {
					string adminEmail;
					if(dict.TryGetValue("AdminID", out adminEmail))
					{
					}

				});
			}
			if (useUnityAnalytics)
			{
				UnityEngine.Analytics.Analytics.SetUserGender (userGender);
			}
			transform.GetChild(0).gameObject.SetActive(useGoogleAnalytics);
			if (!string.IsNullOrEmpty (userId)) {
				if (useFirebaseAnalytics) {
				}
				if (useUnityAnalytics)
				{
					UnityEngine.Analytics.Analytics.SetUserId(userId);
				}
				if (useGoogleAnalytics)
				{
					Analytics.gua.setUserID(userId);
				// The version is read from InitMarketBehavior.Instance; if that is missing, the
				// exception is logged by the catch in Start.
				Analytics.gua.appVersion = InitMarketBehavior.Instance.VersionCode.ToString();
				}
			}
			// A birth year of zero or below counts as unset and is sent to no service.
			if (userBirthYear > 0) {
				if (useFirebaseAnalytics) {
				}
				if (useUnityAnalytics)
				{
					UnityEngine.Analytics.Analytics.SetUserBirthYear(userBirthYear);
				}
				if (useGoogleAnalytics)
				{
				}
			}

		}

		void OnDestroy()
		{
		}
	}
