/*
 * Sends the music, SFX, notification and account-link toggles to PlayerService, then fires Success
 * or Faield depending on the numeric result the callback reports. An exception thrown while
 * starting the call also fires Faield.
 */
using HutongGames.PlayMaker;
using Newtonsoft.Json;
using System;
using UnityEngine;

public class ChangeSettings : FsmStateAction
{
    public FsmInt SettingId;
    public FsmBool Music;
    public FsmString Facebook;
    public FsmBool SFX;
    public FsmString About;
    public FsmInt Credit;
    public FsmBool LinkToAcccount;
    public FsmBool Notifications;
    public FsmEvent Success;
    public FsmEvent Faield;

    void Start()
    {

    }
    public override void OnEnter()
    {
        try
        {
            PlayerService.ChangeSettings(new SettingModel { Music = Music.Value, SFX = SFX.Value, Notifications = Notifications.Value, LinkToMobile = LinkToAcccount.Value }, (int res) =>
            {
                // A result above zero means success; zero or below fires Faield.
                if (res > 0)
                {
                    Fsm.Event(Success);
                }
                else
                {
                    Fsm.Event(Faield);
                }
            });
        }
        catch (Exception)
        {
            Fsm.Event(Faield);
        }



        base.OnEnter();
    }

    void Update()
    {

    }
}
