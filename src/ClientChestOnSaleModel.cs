/*
 * Pairs a ShopChestConfigModel with a ShopOffModel for a chest on sale, plus an optional GetDate;
 * it holds data only.
 */
using CodeControl;
using System;


public class ClientChestOnSaleModel : Model
{
    public ClientChestOnSaleModel()
    {

    }

    public int ClientChestOnSaleModelId { get; set; }

    public ShopChestConfigModel ChestConfig { get; set; }


    public ShopOffModel Chest { get; set; }

    public DateTime? GetDate { get; set; }

}
