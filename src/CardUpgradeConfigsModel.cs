/*
 * Plain configuration row pairing a card level and rarity with progress, gold and experience
 * amounts; it holds data only.
 */
using UnityEngine;

public class CardUpgradeConfigsModel
{
    public int Id { get; set; }

    public int Level { get; set; }

    public int MaxProgress { get; set; }

    public int Gold { get; set; }

    public int Exprience { get; set; }

    public CardRarity Rarity { get; set; }
}
