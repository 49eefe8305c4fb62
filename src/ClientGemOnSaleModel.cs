/*
 * Pairs a ShopGemConfigModel with its ShopOffModel for a gem offer, plus an optional GetDate; it
 * holds data only.
 */
using CodeControl;
using System;


public class ClientGemOnSaleModel : Model
{
    public ClientGemOnSaleModel()
    {

    }

    public int clientGemOnSaleModelId { get; set; }

    public ShopGemConfigModel GemConfig { get; set; }


    public ShopOffModel Gem { get; set; }

    public DateTime? GetDate { get; set; }

}
