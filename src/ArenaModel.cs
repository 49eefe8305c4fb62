using System.Collections.Generic;

/// <summary>
/// One arena's config: trophies needed, clan card limits, victory gold and its chests.
/// </summary>
public class ArenaModel
{
    public ArenaModel()
    {

    }
    public int Level { get; set; }
    public string Name { get; set; }
    public int Trophyrequired { get; set; }
    public int CommonRequestCount { get; set; }
    public int CommomDonateCount { get; set; }
    public int RareRequestCount { get; set; }
    public int RareDonateCount { get; set; }
    public int VictoryGold { get; set; }
    public List<BaseChestModel> BattleChestConfigs { get; set; }
    public List<ShopChestConfigModel> ShopChestConfigs { get; set; }
}
