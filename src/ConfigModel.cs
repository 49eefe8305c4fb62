/*
 * Gathers the client configuration into one object: card definitions and upgrade rows, shop offers
 * for cards, coins and gems, arenas, experience levels, gameplay variables, static values, the
 * video ad provider, reward amounts and a server time.
 */
using CodeControl;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConfigModel
{
    public ConfigModel()
    {

    }
    public int Id { get; set; }

    /// <summary>
    /// Card definitions sit one level down, in CardsConfig.AllCards.
    /// </summary>
    public CardsConfigModel CardsConfig { get; set; }

    public List<ShopCardConfigModel> ShopCardConfig { get; set; }

    public List<ShopCoinConfigModel> ShopCoinConfig { get; set; }

    public List<ShopGemConfigModel> ShopGemconfig { get; set; }

    public List<CardUpgradeConfigsModel> CardsUpgrade { get; set; }

    public List<ArenaModel> ArenaConfig { get; set; }

    public List<ExperienceModel> ExprienceConfigs { get; set; }

    public long ServerTime { get; set; }

    public GamePlayVariablesModel GamePlayVariables { get; set; }

    public VidAdsProviders VideoAdsProvider { get; set; }

    public List<StaticValueModel> StaticValues { get; set; }

    public int TapsellCoinReward { get; set; }

    public int TapsellGemReward { get; set; }

    public int DistanceToOpenCamera { get; set; }
}
