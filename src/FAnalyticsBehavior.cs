/*
 * Sends analytics events by name to Google Analytics and Unity Analytics from a single lazily
 * created component. LogEvent captures the active scene name and hands DoLogEvent to a CielaSpike
 * coroutine. That coroutine derives the event name from a custom name, an item parameter or the
 * eventsDict lookup, and adds a new-player prefix. It then returns to Unity's main thread through
 * Ninja.JumpToUnity before sending. Which services receive the event depends on flags read from
 * InitializeAnalyticsBehavior.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CielaSpike;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Assets;
using HutongGames.PlayMaker;

public class FAnalyticsBehavior : MonoBehaviour {
    private static FAnalyticsBehavior _instance = null;
    
    Dictionary<string, string> eventsDict;
    Dictionary<string, string> paramsDict;

    /// <summary>
    /// Created on first use by adding the component to the main camera's object, so a main camera
    /// must exist at that point. OnDestroy clears the field, so the next access adds a new
    /// component.
    /// </summary>
    public static FAnalyticsBehavior Instance {
        get {
            if (_instance == null) _instance = Camera.main.gameObject.AddComponent<FAnalyticsBehavior>();
            return _instance;
        }
    }

    public FAnalyticsBehavior() {
        // Maps the enum member names of event and parameter types to their snake_case names, e.g.
        // EventLevelUp to level_up. DoLogEvent looks events up by the enum's ToString.
        eventsDict = new Dictionary<string, string>(){
            {"EventAddPaymentInfo", "add_payment_info"},
            {"EventAddToCart", "add_to_cart"},
            {"EventAddToWishlist", "add_to_wishlist"},
            {"EventAppOpen", "app_open"},
            {"EventBeginCheckout", "begin_checkout"},
            {"EventEarnVirtualCurrency", "earn_virtual_currency"},
            {"EventEcommercePurchase", "ecommerce_purchase"},
            {"EventGenerateLead", "generate_lead"},
            {"EventJoinGroup", "join_group"},
            {"EventLevelUp", "level_up"},
            {"EventLogin", "login"},
            {"EventPostScore", "post_score"},
            {"EventPresentOffer", "present_offer"},
            {"EventPurchaseRefund", "purchase_refund"},
            {"EventSearch", "search"},
            {"EventSelectContent", "select_content"},
            {"EventShare", "share"},
            {"EventSignUp", "sign_up"},
            {"EventSpendVirtualCurrency", "spend_virtual_currency"},
            {"EventTutorialBegin", "tutorial_begin"},
            {"EventTutorialComplete", "tutorial_complete"},
            {"EventUnlockAchievement", "unlock_achievement"},
            {"EventViewItem", "view_item"},
            {"EventViewItemList", "view_item_list"},
            {"EventViewSearchResults", "view_search_results"}
        };
        paramsDict = new Dictionary<string, string>{
            {"ParameterAchievementId", "achievement_id"},
            {"ParameterCharacter", "character"},
            {"ParameterContentType", "content_type"},
            {"ParameterCoupon", "coupon"},
            {"ParameterCurrency", "currency"},
            {"ParameterDestination", "destination"},
            {"ParameterEndDate", "end_date"},
            {"ParameterFlightNumber", "flight_number"},
            {"ParameterGroupId", "group_id"},
            {"ParameterItemCategory", "item_category"},
            {"ParameterItemId", "item_id"},
            {"ParameterItemLocationId", "item_location_id"},
            {"ParameterItemName", "item_name"},
            {"ParameterLevel", "level"},
            {"ParameterLocation", "location"},
            {"ParameterNumberOfNights", "number_of_nights"},
            {"ParameterNumberOfPassengers", "number_of_passengers"},
            {"ParameterNumberOfRooms", "number_of_rooms"},
            {"ParameterOrigin", "origin"},
            {"ParameterPrice", "price"},
            {"ParameterQuantity", "quantity"},
            {"ParameterScore", "score"},
            {"ParameterSearchTerm", "search_term"},
            {"ParameterShipping", "shipping"},
            {"ParameterSignUpMethod", "sign_up_method"},
            {"ParameterStartDate", "start_date"},
            {"ParameterTax", "tax"},
            {"ParameterTransactionId", "transaction_id"},
            {"ParameterTravelClass", "travel_class"},
            {"ParameterValue", "value"},
            {"ParameterVirtualCurrencyName", "virtual_currency_name"}
        };
    }

    /// <summary>
    /// Reads the scene name here, before the coroutine starts, so the event is tagged with the
    /// scene active at call time. The returned enumerator ends at once without waiting for the
    /// send.
    /// </summary>
    public IEnumerator LogEvent(AnalyticsEventType eventName, string customEventName, EventParameter[] eventParameters) {
        this.StartCoroutineAsync(DoLogEvent(SceneManager.GetActiveScene().name, eventName, customEventName, eventParameters));
        yield break;
    }

    IEnumerator DoLogEvent(string activeScene, AnalyticsEventType eventName, string customEventName, EventParameter[] eventParameters) {
        // Only an empty custom name is derived. BeginCheckout takes the first ItemId parameter, so
        // item id gem_pack gives BeginCheckout_gem_pack. SelectContent takes the first ItemName
        // and adds the SC_ prefix.
        if (string.IsNullOrEmpty(customEventName)) {
            if (eventName == AnalyticsEventType.EventBeginCheckout) {
                var prm = eventParameters.FirstOrDefault(x => x.parameterName == AnalyticsParameterType.ParameterItemId);
                customEventName = "BeginCheckout_" + prm.stringVal.Value;
            } else if (eventName == AnalyticsEventType.EventSelectContent) {
                var prm = eventParameters.FirstOrDefault(x => x.parameterName == AnalyticsParameterType.ParameterItemName);
                customEventName = "SC_" + prm.stringVal.Value;
            }
        }
        var eName = string.IsNullOrEmpty(customEventName) ? eventsDict[eventName.ToString()] : customEventName;
        // Parameter values are not forwarded in either branch. With parameters only Google
        // Analytics is sent; without them Unity Analytics also gets a custom event.
        if (eventParameters != null && eventParameters.Length > 0) {
            if (InitializeAnalyticsBehavior.Instance.useFirebaseAnalytics) {
            }
            // Sending happens after this yield so the analytics calls run on Unity's main thread.
            yield return Ninja.JumpToUnity;
            if (InitializeAnalyticsBehavior.Instance.useGoogleAnalytics) {
                // Google Analytics receives the scene name and the event name as its first two
                // arguments.
                Analytics.gua.sendEventHit(activeScene, EventName(eName), null, -1, -1);
            }
            if (InitializeAnalyticsBehavior.Instance.useUnityAnalytics) {
            }
        } else {
            if (InitializeAnalyticsBehavior.Instance.useFirebaseAnalytics) {
            }
            yield return Ninja.JumpToUnity;
            if (InitializeAnalyticsBehavior.Instance.useGoogleAnalytics) {
                Analytics.gua.sendEventHit(activeScene, EventName(eName), null, -1, -1);
            }
            if (InitializeAnalyticsBehavior.Instance.useUnityAnalytics) {
                UnityEngine.Analytics.Analytics.CustomEvent(EventName(eName));
            }
        }
        yield break;
    }

    /// <summary>
    /// New players get a prefix, so level_up is sent as New_level_up.
    /// </summary>
    string EventName(string name) { return StaticValue.IsNewPlayer ? "New_" + name : name; }

    void OnDestroy() { _instance = null; }
}

/// <summary>
/// One serialized parameter entry. DoLogEvent matches entries by parameterName and reads stringVal,
/// while the int and float values start at -1 rather than zero.
/// </summary>
[System.Serializable]
public class EventParameter {
    [SerializeField]
    public AnalyticsParameterType parameterName;
    [SerializeField]
    public FsmString customParameterName;
    [SerializeField]
    public FsmString stringVal;
    [SerializeField]
    public FsmInt intVal = new FsmInt() { Value = -1 };
    [SerializeField]
    public FsmFloat floatVal = new FsmFloat() { Value = -1 };
}
