public enum ChestType
{
    Free,
    // WinChestController maps a win chest to name index (value - 1); Wooden shares Silver's index 0.
    Silver,
    Gold,
    Giant,
    Magical,
    SuperMagical,
    Crown,
    Wooden,
    Package
}
