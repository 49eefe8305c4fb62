/*
 * Price record giving separate money, gem and coin amounts under one id.
 */
using CodeControl;

public class CostModel : Model
{
    public CostModel()
    {

    }
    public int CostId { get; set; }
    public int Money { get; set; }
    public int Gem { get; set; }
    public int Coin { get; set; }
}
