/*
 * Plain data for a card's relations; the constructor starts all three card-name lists empty so
 * callers can add to them without null checks.
 */
using System.Collections.Generic;

public class Balance
{
    public Balance()
    {
        Affiliates = new List<CardName>();
        Opponents = new List<CardName>();
        Likes = new List<CardName>();
    }

    public List<CardName> Affiliates;
    public List<CardName> Opponents;
    public List<CardName> Likes;
}
