using CodeControl;
using System;

/// <summary>
/// Card shown in a level preview.
/// </summary>
public class PreviewLevelCardModel : Model, System.ICloneable
{
    public ModelRef<CardModel> Card;

    /// <summary>
    /// The clone gets its own card model.
    /// </summary>
    public PreviewLevelCardModel Clone()
    {
        PreviewLevelCardModel model = new PreviewLevelCardModel()
        {
            Card = new ModelRef<CardModel>(Card.Model.Clone())
        };
        return model;
    }

    object System.ICloneable.Clone()
    {
        return this.Clone();
    }
}
