/*
 * Plain data for AI chat: a chat type with an occur chance and keyed entries, each with a send
 * chance and an int per GameChat.Chat.
 */
using System;
using System.Collections.Generic;


public class AiChatModel
{
    public AiChatModel()
    {

    }
    public int SendChance { get; set; }
    public Dictionary<GameChat.Chat, int> Emoji { get; set; }
}

public class ChatTypesModel
{
    public ChatType Type { get; set; }
    public int OccurChance { get; set; }

    public Dictionary<int, AiChatModel> ChatList = new Dictionary<int, AiChatModel>();
}
