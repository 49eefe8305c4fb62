/*
 * Wraps one card reference for preview; Clone builds a new reference around the result of cloning
 * the card model.
 */
using CodeControl;
using System;

public class PreviewLevelCardModel : Model, System.ICloneable
{
    public ModelRef<CardModel> Card;

    public PreviewLevelCardModel Clone()
    {
        return new PreviewLevelCardModel()
        {
            Card = new ModelRef<CardModel>(Card.Model.Clone())
        };
    }

    object System.ICloneable.Clone()
    {
        return this.Clone();
    }
}
