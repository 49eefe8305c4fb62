public enum CardType
{
    Troop,
    Building,
    Spell,
    Character
}
