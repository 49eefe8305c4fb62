using System.Collections.Generic;
using CodeControl;

/// <summary>
/// The player's free chests.
/// </summary>
public class FreeChestMessage : Message
{
    public List<FreeChestModel> FreeChests;
}
