/// <summary>
/// Coin price of a card of one rarity, by purchase step.
/// </summary>
public class ShopCardConfigModel
{
    public ShopCardConfigModel()
    {

    }
    public CardRarity Rarity { get; set; }
    public CostModel UnitPrice { get; set; }
    public int StepOneCount { get; set; }
    public int StepTwoCount { get; set; }
}
