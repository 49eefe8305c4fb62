/*
 * Holds the data of one purchase invoice: who bought what, the amount, the store and merchant, a
 * checked flag, a reference id and an error message.
 */
using System;

public class Invoice
{

    public long Id { get; set; }
    public virtual PlayerModel PlayerModel { get; set; }
    public int Amount { get; set; }
    public string Description { get; set; }
    public ProductType ProductType { get; set; }
    public long ProductId { get; set; }
    public bool Checked { get; set; }
    public string ReferenceId { get; set; }
    /// <summary>
    /// These two are nullable, so an invoice can exist without a player id or a timestamp.
    /// </summary>
    public long? PlayerModelId { get; set; }
    public DateTime? InvoiceDateTime { get; set; }
    public string PlayerIp { get; set; }
    public string PortalId { get; set; }
    public ConsequentlyBuy Consequently { get; set; }

    public string MerchantId { get; set; }


    public string ErrorMessage { get; set; }
    /// <summary>
    /// در برخی از ساتیمنت دت استور استفاده میشود
    /// </summary>
    public StoresName StoreName { get; set; }
}
