using UnityEngine;
using CodeControl;

/// <summary>
/// A card was picked; IsOwner and InMyArena say whether the player has it and can use it.
/// </summary>
public class CardMessage : Message
{
    public CardModel Card;
    public bool IsOwner;
    public bool InMyArena;
    public GameObject CardObjet;
}
