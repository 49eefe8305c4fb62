public enum CharacterType
{
    FRIEND,
    ENEMY,
    // The player's side is set as FRIEND and tested as PLAYER (or Player), so all three are one value.
    PLAYER = FRIEND,
    Player = FRIEND
}
