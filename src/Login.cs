/*
 * Logs in with a phone number and password through PlayerService. On success it makes the returned
 * model the current player and saves the player id and password with ES2. A blank field, a null
 * model or an exception fires Failed, and exceptions are logged and copied into ErrorMessage.
 */
using HutongGames.PlayMaker;
using System;
using System.Collections.Generic;
using UnityEngine;




using System.Collections;
using CodeControl;

public class Login : MyFsmStateAction
{


    public FsmString Phone;
    public FsmString Password;
    

    public override void OnEnter()
    {
        // Both fields are checked after trimming, so whitespace-only input fails without making a
        // request.
        if (Phone.Value.Trim() == string.Empty || Password.Value.Trim() == string.Empty)
        {
            Fsm.Event(Failed);
        }
        else
        {
            try
            {
            
                // The outcome arrives in this callback, so Success or Failed may fire after
                // OnEnter has returned.
                PlayerService.Login(Phone.Value, Password.Value, model =>
                {
                    if (model != null)
                    {
                   
                        // The shared player is replaced before saving, and the PlayerId and
                        // password saved here are the ones used for this login.
                        ValueUtility.Instance.GetPlayer = model;
                        ES2.Save(model.PlayerId, StaticValue.PlayerSaveAddress);
                        ES2.Save<string>(Password.Value, StaticValue.PassSaveAddress);

                        Fsm.Event(Success);
                    }
                    else
                    {
                      Fsm.Event(Failed);
                    }
                });
            }
            catch (Exception e)
            {
                Debug.LogError("Error Message Is : " + e.Message + " In " + Fsm.GameObject.name + " Stack Is : " + e.StackTrace);
                ErrorMessage = "Error Message Is : " + e.Message + " In " + Fsm.GameObject.name + " Stack Is : " + e.StackTrace;
                Fsm.Event(Failed);
            }
        }

        base.OnEnter();
    }
}
