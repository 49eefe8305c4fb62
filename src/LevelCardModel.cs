/*
 * One card entry of a level, with a number and an active flag; Clone copies both and wraps a clone
 * of the card model in a new reference.
 */
using CodeControl;

public class LevelCardModel : Model, System.ICloneable
{
    public int CardNumber;
    public bool active;
    public ModelRef<CardModel> Card;

    public LevelCardModel Clone()
    {
        return new LevelCardModel()
        {
            CardNumber = CardNumber,
            active = active,
            Card = new ModelRef<CardModel>(Card.Model.Clone())
        };
    }

    object System.ICloneable.Clone()
    {
        return this.Clone();
    }
}
