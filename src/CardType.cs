public enum CardType
{
    Troop,
    Building,
    Spell,
    // DragAndDropCard deploys the units of a card as Building or Character: the troop cards.
    Character = Troop
}
