/*
 * Sends the text in InputText through InvitationService when SubmitButton is pressed and shows the
 * reply in ResponseText. Empty input gets a local message and no request; a null reply changes
 * nothing. On success it fires the coin FSM event, credits 500 coins, marks the player invited and
 * broadcasts PlayerChanged with the updated player.
 */
using CodeControl;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SubmitInvitationCode : MonoBehaviour
{
    public RtlText ResponseText;
    public RtlText InputText;
    public Button SubmitButton;

    public PlayMakerFSM CoinFsm;

    void Start()
    {
        SubmitButton.onClick.AddListener(() => { SendCode(); });
    }

    private void SendCode()
    {
        if (string.IsNullOrEmpty(InputText.text))
        {
            ResponseText.text = "کدی وارد نشده است!";
            return;
        }
        InvitationService.SendCode(InputText.text, (res) =>
        {
            if (res == null)
            {
                return;
            }

            ResponseText.text = res.Message;
            if (res.Type == ResponseState.Success)
            {
                CoinFsm.SendEvent("MoveCoin");
                ValueUtility.Instance.GetPlayer.Coins += 500;
                ValueUtility.Instance.GetPlayer.IsInvited = true;
                Message.Send<PlayerChangeMessage>(StaticValue.PlayerChanged, new PlayerChangeMessage { Player = ValueUtility.Instance.GetPlayer });
            }
        });
    }

    private void OnDestroy()
    {
        SubmitButton.onClick.RemoveAllListeners();
    }
}
