/*
 * Shows a card on the upgrade screen: its name from ValueUtility.PersianCardName, its upgrade
 * sprite, and its upgrade maximum written to the PlayMakerFSM. The listener is added in Awake and
 * removed in OnDestroy. Each CardUpgradeMessage sets Model, whose setter runs SetDetail, and
 * ReceivedMsg runs SetDetail again right after.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CardUpgradeController : MonoBehaviour
{
    public RtlText CardNameText;
    public Image CardImage;
    public PlayMakerFSM FsmTarget;
    public string TotalcardsVariableName = "MaxValueProgressbar";
    private CardModel _model;
    public CardModel Model
    {
        get { return _model; }
        set
        {
            _model = value;
            SetDetail();
        }
    }
    // Use this for initialization
    void Awake()
    {
        // Subscribed in Awake rather than Start, so the listener exists as soon as the object
        // first wakes.
        CodeControl.Message.AddListener<CardMessage>(StaticValue.CardUpgradeMessage,
                                                     ReceivedMsg);
    }

    private void ReceivedMsg(CardMessage message)
    {
        Model = message.Card;
        SetDetail();
    }

    private void OnDestroy()
    {
        CodeControl.Message.RemoveListener<CardMessage>(StaticValue.CardUpgradeMessage,
                                                     ReceivedMsg);
    }

    public void SetDetail()
    {
        try
        {
            CardNameText.text = ValueUtility.Instance.PersianCardName(Model.CardName.ToString());
            var loadAsync = Resources.LoadAsync<Sprite>(StaticValue.CardUpgradeImageAddress + Model.CardName);
            CardImage.sprite = loadAsync.asset as Sprite;
            if (FsmTarget == null)
            {
                FsmTarget = gameObject.GetComponent<PlayMakerFSM>();
            }
            // Writes the upgrade maximum into the FSM int named by TotalcardsVariableName.
            FsmTarget.FsmVariables.GetFsmInt(TotalcardsVariableName).Value = Model.UpgradeMaxProgress;
        }
        catch (Exception e)
        {
            // On any failure, such as a null Model, the error is logged and fields already set
            // earlier in the method stay as they are.
            Debug.LogError("Message is : " + e.Message + "And Model :  And gameObject Name is : "
                           + gameObject.name + " Error Line : " + e.StackTrace);
        }
    }
}
