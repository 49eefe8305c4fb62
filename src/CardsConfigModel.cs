/*
 * Wraps the complete list of CardModel definitions under one configuration id.
 */
using System.Collections.Generic;
using CodeControl;


public class CardsConfigModel
{
    public int Id { get; set; }
    public List<CardModel> AllCards { get; set; }
}
