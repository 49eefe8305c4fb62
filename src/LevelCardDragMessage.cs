using UnityEngine;
using CodeControl;

/// <summary>
/// A hand card was dropped on a tile.
/// </summary>
public class LevelCardDragMessage : Message
{
    public LevelCardModel levelCardModel;
    public GameObject tile;
}
