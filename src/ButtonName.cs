public enum ButtonName
{
    // The first five are the bottom tabs by index; the menu starts on tab 2, Battle.
    Shop,
    Card,
    Battle,
    Clan,
    Leaderboard,
    ChatClan,
    RequestCard,
    OtherClick
}
