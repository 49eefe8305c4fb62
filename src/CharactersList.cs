/*
 * Keeps one static, shared map of CharacterModel objects keyed by int; GetList returns its live
 * value collection, not a copy.
 */
using System.Collections.Generic;

public static class CharactersList {

    public static Dictionary<int, CharacterModel> characters = new Dictionary<int, CharacterModel>();
    public static System.Collections.Generic.ICollection<CharacterModel> GetList() {
        return characters.Values;
    }

}
