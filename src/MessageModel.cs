/*
 * Clan chat entry: a typed message with a sender, an optional clan and send time, and, for card
 * requests, the requested card, the donations made toward it, request and donation counts, plus
 * two display flags.
 */
using System;
using System.Collections.Generic;
using CodeControl;
using System.Runtime.CompilerServices;

public class MessageModel : Model
{
    public MessageModel()
    {
    }
    public int MessageId { get; set; }
    public string Title { get; set; }
    public MessageEnum MessageType { get; set; }
    public PlayerModel Sender { get; set; }
    public long? Clan { get; set; }
    //درخاصت هدیه
    public long? CardRequestedId { get; set; }
    public DateTime? SendMessageTime { get; set; }
    public CardModel CardRequested { get; set; }
    /// <summary>
    /// Each PlayerCardModel entry records one sender, the card given and how many were sent.
    /// </summary>
    public List<PlayerCardModel> DonattersCard { get; set; }
    public int? NumberOfReq { get; set; }
    public int CountOfDonat { get; set; }
    public bool Show { get; set; }
    public bool ShowForCurrentPlayer { get; set; }
}
