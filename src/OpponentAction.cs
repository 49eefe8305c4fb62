/// <summary>
/// A deploy sent to the live opponent: which card, on which tile of which row.
/// </summary>
public class OpponentAction
{
    public CardName characterName;
    public int tileNum;
    public int tileRowNum;
}
