/*
 * Pairs an invoice with what the purchase granted, such as gems, cards, a package or a chest, or
 * with an error.
 */
using System.Collections.Generic;

public class InvoiceResult
{
    public Invoice Invoice { get; set; }
    public string Error { get; set; }
    public int Gem { get; set; }
    public List<CardModel> PlayerCard { get; set; }
    public ClientPackageModel Package { get; set; }
    public ChestModel Chest { get; set; }
}
