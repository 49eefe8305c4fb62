/*
 * Plain holder for a character count and an int-keyed map of win percentages, both read and
 * written as properties.
 */
using System.Collections.Generic;

public class ExtrasJson {

    public ExtrasJson() {}

    public int CharactersCount
    {
        get;
        set;
    }

    public Dictionary<int, int> WinPercentage
    {
        get;
        set;
    }
}
