/*
 * Fills a shop screen with five kinds of sale items and registers the purchasable product ids with
 * the publishing market. A Shop button click arrives through the CodeControl message bus. The
 * click collects the slot controllers under each parent again, shows the fade overlay and requests
 * the shop. On success, SetDetaile draws the player's shop model and the fade is hidden.
 * SetDetaile fills each section front to back with a running counter, hides unused slots, pads
 * packages and cards with placeholders and gathers store ids on the way. The model, the slot lists
 * and the IsGet flag are the state shared between the click handler and SetDetaile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeControl;
using UnityEngine;

public class StoreController : Controller<ShopModel>
{
    /// <summary>
    /// Slot controllers found under the matching parent objects; SetDetaile fills them front to
    /// back and deactivates the ones left over.
    /// </summary>
    private List<PackageOnSaleController> Packages;
    private List<CardOnSaleController> Cards;
    private List<ChestOnSalecontroller> Chests;
    private List<GemOnSalecontroller> Gems;
    private List<CoinOnSaleController> Coins;
    /// <summary>
    /// Placeholder slots under the package and card parents, shown to pad out those sections when
    /// they have few items.
    /// </summary>
    private List<EmptyPackageController> EmptPackage;
    private List<EmptyPackageController> EmptyCard;

    public GameObject PackagParent;
    public GameObject CardsParent;
    public GameObject ChestsParent;
    public GameObject GemsParent;
    public GameObject CoinsParent;

    public GameObject Fade;
    /// <summary>
    /// Animator trigger names fired on the Animator under Fade when the overlay is shown and
    /// hidden.
    /// </summary>
    public string ShowTriggerName = "Show";
    public string HideTriggerName = "Hide";
    /// <summary>
    /// PlayMakerFSM on the object tagged MarketInitObject, looked up on the first SetDetaile call
    /// and kept after that.
    /// </summary>
    private PlayMakerFSM TargetFsm = null;
    private bool instance;
    /// <summary>
    /// Set while a shop request is pending or after one has succeeded, and cleared only when a
    /// request fails.
    /// </summary>
    private bool IsGet;
    private int i;

    protected override void OnInitialize()
    {

    }

    /// <summary>
    /// Builds the sections in the order packages, cards, chests, coins, gems, then hands the
    /// gathered store ids to the market. Each item is handled inside its own try. A bad item is
    /// therefore logged (or, for packages, dropped silently) and the loop carries on with the next
    /// one.
    /// </summary>
    private void SetDetaile()
    {
        // Counts the filled slots of the current section and is reset to 0 before each new
        // section.
        int i = 0;
        if (TargetFsm == null)
        {
            TargetFsm = GameObject.FindGameObjectWithTag("MarketInitObject").GetComponent<PlayMakerFSM>();
        }
        // The cheapest packages by Cost.Money take the first slots.
        var packageOrdered = model.CurrentPackage.OrderBy(t => t.Package.Cost.Money);

        // Per-market product ids gathered from packages and gems, passed to InitSoomlaMarket at
        // the end.
        var refCafebazaarStoreIds = new List<string>();
        var refGoogleStoreIds = new List<string>();
        var refAppleStoreIds = new List<string>();
        var refMyketStoreIds = new List<string>();
        var refLocalIds = new List<int>();

        var market = InitMarketBehavior.Instance.PublishingMarket;
        foreach (var pack in packageOrdered)
        {
            try
            {
                // With an active offer, each market id is the base id with the offer's postfix
                // appended, added only when both are set; otherwise the base id alone is used.
                if (pack.Package.Off != null && pack.Package.Off.Active)
                {
                    if (pack.Package.CafebazaarStoreId != null && pack.Package.Off.CafebazaarPostfixStoreId != null)
                    {
                        refCafebazaarStoreIds.Add(pack.Package.CafebazaarStoreId + pack.Package.Off.CafebazaarPostfixStoreId);
                    }
                    if (pack.Package.GoogleStoreId != null && pack.Package.Off.GooglePostfixStoreId != null)
                    {
                        refGoogleStoreIds.Add(pack.Package.GoogleStoreId + pack.Package.Off.GooglePostfixStoreId);
                    }
                    if (pack.Package.AppleStoreId != null && pack.Package.Off.ApplePostfixStoreId != null)
                    {
                        refAppleStoreIds.Add(pack.Package.AppleStoreId + pack.Package.Off.ApplePostfixStoreId);
                    }
                    if (pack.Package.MyketStoreId != null && pack.Package.Off.MyketStoreId != null)
                    {
                        refMyketStoreIds.Add(pack.Package.MyketStoreId + pack.Package.Off.MyketStoreId);
                    }
                }
                else
                {
                    if (pack.Package.CafebazaarStoreId != null)
                        refCafebazaarStoreIds.Add(pack.Package.CafebazaarStoreId);
                    if (pack.Package.GoogleStoreId != null)
                        refGoogleStoreIds.Add(pack.Package.GoogleStoreId);
                    if (pack.Package.AppleStoreId != null)
                        refAppleStoreIds.Add(pack.Package.AppleStoreId);
                    if (pack.Package.MyketStoreId != null)
                        refMyketStoreIds.Add(pack.Package.MyketStoreId);
                }
                refLocalIds.Add(pack.ClientPackageModelId);
                // A package takes the next slot only when it is sold on the publishing market. It
                // needs a non-empty id for that market, the SamanKish flag for SamanKish, and
                // nothing for Amazon. Any other market throws, and the empty catch skips the
                // package, just as it does when there are more packages than slots.
                switch (market)
                {
                    case StoresName.Cafebazaar:
                        if (!string.IsNullOrEmpty(pack.Package.CafebazaarStoreId))
                        {
						Packages.ElementAt(i).Pack = pack;
						Packages.ElementAt(i).SetDetail();
                            i++;
                        }
                        break;
                    case StoresName.GooglePlay:
                        if (!string.IsNullOrEmpty(pack.Package.GoogleStoreId))
                        {
						Packages.ElementAt(i).Pack = pack;
						Packages.ElementAt(i).SetDetail();
                            i++;
                        }
                        break;
                    case StoresName.AppStore:
                        if (!string.IsNullOrEmpty(pack.Package.AppleStoreId))
                        {
						Packages.ElementAt(i).Pack = pack;
						Packages.ElementAt(i).SetDetail();
                            i++;
                        }
                        break;
                    case StoresName.SamanKish:
                        if (pack.Package.SamanKish)
                        {
						Packages.ElementAt(i).Pack = pack;
						Packages.ElementAt(i).SetDetail();
                            i++;
                        }
                        break;
                    case StoresName.Myket:
                        if (!string.IsNullOrEmpty(pack.Package.MyketStoreId))
                        {
						Packages.ElementAt(i).Pack = pack;
						Packages.ElementAt(i).SetDetail();
                            i++;
                        }
                        break;
                    case StoresName.Amazon:
					Packages.ElementAt(i).Pack = pack;
					Packages.ElementAt(i).SetDetail();
                        i++;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

            }
            catch (Exception)
            {


            }
        }

        // Shows one placeholder per missing package, up to four in all; e.g. with 1 package shown,
        // placeholders 0 to 2 are activated, as far as that many placeholders exist.
        for (int indexPackage = 0; indexPackage < (4 - i); indexPackage++)
        {
            if (indexPackage < EmptPackage.Count)
                EmptPackage.ElementAt(indexPackage).gameObject.SetActive(true);
        }
        // Slots past the last filled one are hidden.
        for (int indexPackage = i; indexPackage < Packages.Count; indexPackage++)
        {
            Packages.ElementAt(indexPackage).gameObject.SetActive(false);
        }

        i = 0;
         var cards = model.Cards;

        foreach (var card in cards)
        {
            try
            {
                var cardOnSale = Cards.ElementAt(i);
                cardOnSale.Card = card;
                cardOnSale.Setdetail();
                // TimeRemaining is the offer's Duration in hours minus the hours elapsed since
                // GetDate, converted to seconds. E.g. Duration 24 with 1.5 hours elapsed gives
                // 22.5 hours, or 81000 seconds. The value turns negative once the offer has run
                // out, and it is set after Setdetail has run.
                if (card.Off != null)
                {
                    card.Off.TimeRemaining = (int)TimeSpan.FromHours(card.Off.Duration - (ValueUtility.Instance.TimeNow - card.GetDate.Value).TotalHours).TotalSeconds;
                }
                // An exception above skips this increment, so the next card is written into the
                // same slot.
                i++;
            }
            catch (Exception E)
            {
                Debug.LogError("Error Message Is : " + E.Message + " In " + gameObject.name + " Stack Is : " + E.StackTrace);
            }
        }
        // Cards are padded to six slots with placeholders; e.g. 4 cards shown activate 2
        // placeholders.
        for (int indexCard = 0; indexCard < 6 - i; indexCard++)
        {
            if (indexCard < EmptyCard.Count)
                EmptyCard.ElementAt(indexCard).gameObject.SetActive(true);
        }
        for (int indexCard = i; indexCard < Cards.Count; indexCard++)
        {
            Cards.ElementAt(indexCard).gameObject.SetActive(false);
        }

        i = 0;
        // Chest entries come from the config of the arena whose Level equals the player's
        // ArenaLevel, and First requires that such an arena exists.
        List<ClientChestOnSaleModel> chests =
            (from t in ValueUtility.Instance.Config.ArenaConfig.First(t => t.Level == ValueUtility.Instance.GetPlayer.ArenaLevel).ShopChestConfigs select new ClientChestOnSaleModel { ChestConfig = t }).ToList();

        // Server chest offers are matched to config entries by ShopItemId; an offer with no
        // matching config entry is not shown.
        foreach (var resultChestOnSale in model.Chests)
        {
            foreach (var clientChestOnSaleModel in chests)
            {
                if (resultChestOnSale.Chest.ShopItemId == clientChestOnSaleModel.ChestConfig.Id)
                {
                    clientChestOnSaleModel.Chest = resultChestOnSale.Chest;
                    clientChestOnSaleModel.GetDate = resultChestOnSale.GetDate;
                    // Offer prices are in gems. A fixed Off.Cost wins; otherwise the unit price is
                    // cut by OffPercentage, with the discount truncated. E.g. 30 gems at 0.25
                    // gives a discount of 7 and a final price of 23.
                    clientChestOnSaleModel.Chest.Off.Type = CostType.gem;
                    if (clientChestOnSaleModel.Chest.Off.Cost != null)
                    {
                        clientChestOnSaleModel.Chest.Off.FinalCount = clientChestOnSaleModel.Chest.Off.Cost.Gem;
                    }
                    else
                    {
                        var baseCount = clientChestOnSaleModel.ChestConfig.UnitPrice.Gem;
                        var disCount = (int)(baseCount * clientChestOnSaleModel.Chest.Off.OffPercentage);
                        clientChestOnSaleModel.Chest.Off.FinalCount = baseCount - disCount;
                    }
                    clientChestOnSaleModel.Chest.Off.TimeRemaining = (int)TimeSpan.FromHours(clientChestOnSaleModel.Chest.Off.Duration - (ValueUtility.Instance.TimeNow - clientChestOnSaleModel.GetDate.Value).TotalHours).TotalSeconds;
                    break;
                }
            }
        }

        // Every config chest fills a slot whether or not it has an offer; only chests with an
        // offer get TimeRemaining computed again here.
        foreach (var chest in chests)
        {
            try
            {
                var chestSlot = Chests.ElementAt(i);
                chestSlot.Chest = chest;
                chestSlot.SetDetail();
                i++;

                if (chest.Chest != null)
                {
                    var off = chest.Chest.Off;
                    off.TimeRemaining = (int)TimeSpan.FromHours(off.Duration - (ValueUtility.Instance.TimeNow - chest.GetDate.Value).TotalHours).TotalSeconds;
                }
            }
            catch (Exception E)
            {
                Debug.LogError("Error Message Is : " + E.Message + " In " + gameObject.name + " Stack Is : " + E.StackTrace);
            }
        }
        for (int indexChest = i; indexChest < Chests.Count; indexChest++)
        {
            Chests.ElementAt(indexChest).gameObject.SetActive(false);
        }

        i = 0;
        // Coin and gem sections list their config entries by ascending Count, and server offers
        // are merged into them the same way as for chests.
        var configCoins = ValueUtility.Instance.Config.ShopCoinConfig.OrderBy(c => c.Count);
        var coins = (from t in configCoins select new ClientCoinsOnsaleModel { CoinConfig = t }).ToList();
        foreach (var clientCoinsOnsale in model.Coins)
        {
            foreach (ClientCoinsOnsaleModel onsaleModel in coins)
            {
                if (clientCoinsOnsale.Coin.ShopItemId == onsaleModel.CoinConfig.Id)
                {
                    onsaleModel.Coin = clientCoinsOnsale.Coin;
                    onsaleModel.Coin.Off.Type = CostType.gem;
                    if (onsaleModel.Coin.Off.Cost != null)
                    {
                        onsaleModel.Coin.Off.FinalCount = onsaleModel.Coin.Off.Cost.Gem;
                    }
                    else
                    {
                        var baseCount = onsaleModel.CoinConfig.Cost.Gem;
                        var disCount = (int)(baseCount * onsaleModel.Coin.Off.OffPercentage);
                        onsaleModel.Coin.Off.FinalCount = baseCount - disCount;
                    }

                    onsaleModel.GetDate = clientCoinsOnsale.GetDate;
                    onsaleModel.Coin.Off.TimeRemaining = (int)TimeSpan.FromHours(onsaleModel.Coin.Off.Duration - (ValueUtility.Instance.TimeNow - onsaleModel.GetDate.Value).TotalHours).TotalSeconds;
                    break;
                }
            }
        }

        foreach (var coin in coins)
        {
            try
            {
                CoinOnSaleController selCoin = Coins.ElementAt(i);
                selCoin.Coin = coin;
                selCoin.SetDetial();
                i++;
                if (coin.Coin != null)
                {
                    var off = coin.Coin.Off;
                    off.TimeRemaining = (int)TimeSpan.FromHours(off.Duration - (ValueUtility.Instance.TimeNow - coin.GetDate.Value).TotalHours).TotalSeconds;

                }
            }
            catch (Exception E)
            {
                Debug.LogError("Error Message Is : " + E.Message + " In " + gameObject.name + " Stack Is : " + E.StackTrace);
            }
        }


        for (int indexCoins = i; indexCoins < Coins.Count; indexCoins++)
        {
            Coins.ElementAt(indexCoins).gameObject.SetActive(false);
        }

        i = 0;
        var configGems = ValueUtility.Instance.Config.ShopGemconfig.OrderBy(c => c.Count);
        var gems = (from t in configGems select new ClientGemOnSaleModel { GemConfig = t }).ToList();

        foreach (var clientGemOnSale in model.Gems)
        {
            foreach (ClientGemOnSaleModel onSaleModel in gems)
            {
                if (clientGemOnSale.Gem.ShopItemId == onSaleModel.GemConfig.Id)
                {
                    onSaleModel.Gem = clientGemOnSale.Gem;
                    onSaleModel.Gem.Off.Type = CostType.gem;
                    // Gem prices come from Cost.Money divided by 10 in integer division. E.g.
                    // Money 1999 gives 199, and an OffPercentage of 0.1 takes off 19, leaving 180.
                    if (onSaleModel.Gem.Off.Cost != null)
                    {
                        onSaleModel.Gem.Off.FinalCount = onSaleModel.Gem.Off.Cost.Money/10;
                    }
                    else
                    {
                        var baseCount = onSaleModel.GemConfig.Cost.Money/10;
                        var disCount = (int)(baseCount * onSaleModel.Gem.Off.OffPercentage);
                        onSaleModel.Gem.Off.FinalCount = baseCount - disCount;
                    }

                    onSaleModel.GetDate = clientGemOnSale.GetDate;
                    onSaleModel.Gem.Off.TimeRemaining = (int)TimeSpan.FromHours(onSaleModel.Gem.Off.Duration - (ValueUtility.Instance.TimeNow - onSaleModel.GetDate.Value).TotalHours).TotalSeconds;
                    break;
                }
            }
        }
        // Gems also feed the market ids. A gem with an offer registers its config base id plus the
        // offer postfix, and a plain gem registers the base id alone. ElementAt runs first, so a
        // gem without a slot adds no ids.
        foreach (ClientGemOnSaleModel gem in gems)
        {
            try
            {
                GemOnSalecontroller selGem = Gems.ElementAt(i);
                selGem.Gem = gem;
                selGem.SetDetail();
                i++;
                if (gem.Gem != null)
                {
                    var off = gem.Gem.Off;
                    off.TimeRemaining = (int)TimeSpan.FromHours(off.Duration - (ValueUtility.Instance.TimeNow - gem.GetDate.Value).TotalHours).TotalSeconds;
                    if (gem.GemConfig.CafebazaarBaseStoreId != null && gem.Gem.Off.CafebazaarPostfixStoreId != null)
                    {
                        refCafebazaarStoreIds.Add(gem.GemConfig.CafebazaarBaseStoreId + gem.Gem.Off.CafebazaarPostfixStoreId);
                    }
                    if (gem.GemConfig.GoogleBaseStoreId != null && gem.Gem.Off.GooglePostfixStoreId != null)
                    {
                        refGoogleStoreIds.Add(gem.GemConfig.GoogleBaseStoreId + gem.Gem.Off.GooglePostfixStoreId);
                    }
                    if (gem.GemConfig.AppleBaseStoreId != null && gem.Gem.Off.ApplePostfixStoreId != null)
                    {
                        refAppleStoreIds.Add(gem.GemConfig.AppleBaseStoreId + gem.Gem.Off.ApplePostfixStoreId);
                    }
                    if (gem.GemConfig.MyketStoreId != null && gem.Gem.Off.MyketStoreId != null)
                    {
                        refMyketStoreIds.Add(gem.GemConfig.MyketStoreId + gem.Gem.Off.MyketStoreId);
                    }
                }
                else
                {
                    if (gem.GemConfig.CafebazaarBaseStoreId != null)
                        refCafebazaarStoreIds.Add(gem.GemConfig.CafebazaarBaseStoreId);
                    if (gem.GemConfig.GoogleBaseStoreId != null)
                        refGoogleStoreIds.Add(gem.GemConfig.GoogleBaseStoreId);
                    if (gem.GemConfig.AppleBaseStoreId != null)
                        refAppleStoreIds.Add(gem.GemConfig.AppleBaseStoreId);
                    if (gem.GemConfig.MyketStoreId != null)
                        refMyketStoreIds.Add(gem.GemConfig.MyketStoreId);
                }
                refLocalIds.Add(gem.GemConfig.Id);
            }
            catch (Exception E)
            {

                Debug.LogError("Error Message Is : " + E.Message + " In " + gameObject.name + " Stack Is : " + E.StackTrace);
                continue;
            }

        }
        for (int indexGem = i; indexGem < Gems.Count; indexGem++)
        {
            Gems.ElementAt(indexGem).gameObject.SetActive(false);
        }

        i = 0;
        try
        {
            string[] refIds = null;
            // Only the publishing market's ids are passed, with duplicates removed; SamanKish,
            // Amazon and any other market leave refIds null.
            switch (InitMarketBehavior.Instance.PublishingMarket)
            {
                case StoresName.GooglePlay:
                    refIds = refGoogleStoreIds.Distinct().ToArray();
                    break;
                case StoresName.AppStore:
                    refIds = refAppleStoreIds.Distinct().ToArray();
                    break;
                case StoresName.Cafebazaar:
                    refIds = refCafebazaarStoreIds.Distinct().ToArray();
                    break;
                case StoresName.Myket:
                    refIds = refMyketStoreIds.Distinct().ToArray();
                    break;
                case StoresName.SamanKish:
                    break;
                case StoresName.Amazon:
                    break;
                default:
                    break;
            }
            // InitSoomlaMarket is called only for markets that IsSoomlaMarket accepts, and it is
            // given an empty second array.
            if (InitMarketBehavior.Instance.PublishingMarket.IsSoomlaMarket())
                InitMarketBehavior.Instance.InitSoomlaMarket(refIds, new string[0]);
        }
        catch (Exception E)
        {

            Debug.LogError("Error Message Is : " + E.Message + " In " + gameObject.name + " Stack Is : " + E.StackTrace);

        }
    }

    /// <summary>
    /// Creates an empty model, collects all slots and placeholders, hides every placeholder and
    /// subscribes to clicks.
    /// </summary>
    private void Init()
    {
        model = new ShopModel();
        Packages = PackagParent.GetComponentsInChildren<PackageOnSaleController>().ToList();
        Cards = CardsParent.GetComponentsInChildren<CardOnSaleController>().ToList();
        Chests = ChestsParent.GetComponentsInChildren<ChestOnSalecontroller>().ToList();
        Gems = GemsParent.GetComponentsInChildren<GemOnSalecontroller>().ToList();
        Coins = CoinsParent.GetComponentsInChildren<CoinOnSaleController>().ToList();
        // The true argument includes inactive objects, so placeholders that are already hidden are
        // still found.
        EmptPackage = PackagParent.GetComponentsInChildren<EmptyPackageController>(true).ToList();
		EmptyCard = CardsParent.GetComponentsInChildren<EmptyPackageController>(true).ToList();
        foreach (EmptyPackageController empt in EmptPackage)
        {
            empt.gameObject.SetActive(false);
        }
        foreach (EmptyPackageController emptCard in EmptyCard)
        {
            emptCard.gameObject.SetActive(false);
        }
        Message.AddListener<ClickMessage>(ClickMessageReceived);
    }

    /// <summary>
    /// Fetches and draws the shop the first time the Shop button is clicked while this object is
    /// active, and again after a failed fetch; any other click closes the fade overlay.
    /// </summary>
    void ClickMessageReceived(ClickMessage message)
    {
        if (gameObject.active && message.ButtonClickedName == ButtonName.Shop)
        {
            // IsGet is set before the request and cleared again when it fails, so the next click
            // fetches once more.
            if (!IsGet)
            {
                IsGet = true;
                if (Fade != null)
                {
                    Fade.SetActive(true);
                    Fade.GetComponentInChildren<Animator>().SetTrigger(ShowTriggerName);
                }
                // The slots are collected again before each request. Without includeInactive, slot
                // objects hidden by an earlier SetDetaile are left out, while placeholders are
                // collected with true.
                Packages = PackagParent.GetComponentsInChildren<PackageOnSaleController>().ToList();
                Cards = CardsParent.GetComponentsInChildren<CardOnSaleController>().ToList();
                Chests = ChestsParent.GetComponentsInChildren<ChestOnSalecontroller>().ToList();
                Gems = GemsParent.GetComponentsInChildren<GemOnSalecontroller>().ToList();
                Coins = CoinsParent.GetComponentsInChildren<CoinOnSaleController>().ToList();
                EmptPackage = PackagParent.GetComponentsInChildren<EmptyPackageController>(true).ToList();
                EmptyCard = CardsParent.GetComponentsInChildren<EmptyPackageController>(true).ToList();

                // On success the model becomes the player's Shop from ValueUtility and is drawn
                // before the fade hides. On failure the fade stays up until another click takes
                // the else branch.
                ShopService.GetShope(res =>
                {

                    if (res)
                    {
                        model = ValueUtility.Instance.GetPlayer.Shop;
                        SetDetaile();

                        if (Fade != null)
                        {
                            Fade.GetComponentInChildren<Animator>().SetTrigger(HideTriggerName);
                            Fade.SetActive(false);
                        }
                    }
                    else
                    {
                        IsGet = false;
                    }
                });
            }
        }
        else
        {
            // Any click other than Shop, or any click while this object is inactive, hides a
            // visible fade.
            if (Fade != null && Fade.active)
            {
                Fade.GetComponentInChildren<Animator>().SetTrigger(HideTriggerName);
                Fade.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Unsubscribes the handler that Awake added, so a destroyed controller receives no further
    /// clicks.
    /// </summary>
    void OnDestroy()
    {
        Message.RemoveListener<ClickMessage>(ClickMessageReceived);
    }

    /// <summary>
    /// The subscription lasts until OnDestroy, so clicks also arrive while the object is inactive,
    /// where they only hide the fade.
    /// </summary>
    void Awake()
    {
        Message.AddListener<ClickMessage>(ClickMessageReceived);
    }
}
