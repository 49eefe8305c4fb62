/*
 * Shows a discount's old and new prices. OPrice writes the original price label and stores the
 * value, while SetDetail activates the object and writes the final discounted amount.
 * PackageOnSaleController sets OPrice and Off before calling SetDetail.
 */
using System;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class OffController : Controller<OffModel> {
    #region MonoBehaviour

    public Text OldPrice;
    public Text NewPrice;

    public OffModel Off {
        get { return model; }
        set { model = value; }
    }

    private int _oPrice;
    public int OPrice {
        get { return _oPrice; }
        // The label is optional; the value is stored even when OldPrice is unassigned.
        set {
            if (OldPrice != null) {

                OldPrice.text = "نﺎﻣﻮﺗ" + value.ToString();
            }
            _oPrice = value;
        }
    }

    public void SetDetail() {
        try {
            gameObject.SetActive(true);
            if (model.Type == CostType.money) {
                NewPrice.text = "نﺎﻣﻮﺗ" + model.FinalCount.ToString();
            } else {
                NewPrice.text = "نﺎﻣﻮﺗ" + model.FinalCount.ToString();
            }
        } catch (Exception e) {
            // A null model or an unassigned NewPrice ends up here as a log entry.
            Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
        }
    }
    #endregion

    protected override void OnInitialize() {

    }
    #region private field
    private float delta;
    #endregion
    void Update() {
    }
}
