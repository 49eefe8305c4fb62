/*
 * Updates the player's phone number and/or password through PlayerService. It sends a cloned
 * player with the new values and writes them to the shared player only once the service confirms.
 * Failed fires on a false result or an exception, and the exception message goes into Exception.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;



using CodeControl;

public class LoginPlayer : FsmStateAction
{
    public FsmString PlayerPhone;
    public FsmString PlayerPassword;
    public FsmEvent Failed;
    public FsmEvent Success;
    public FsmString Exception;


    public override void OnEnter()
    {
        try
        {
           
            // The outgoing update is built on the object returned by ObjectCopier.MyClone, and the
            // shared player is changed only in the success callback.
            var player = ObjectCopier.MyClone<PlayerModel>(ValueUtility.Instance.GetPlayer);

            // A field left blank after trimming keeps the player's existing value.
            player.Phone = string.IsNullOrEmpty(PlayerPhone.Value.Trim()) ? player.Phone : PlayerPhone.Value.Trim();
            player.Password = string.IsNullOrEmpty(PlayerPassword.Value.Trim()) ? player.Password : PlayerPassword.Value.Trim();

            

            PlayerService.Update(player, res =>
            {
                if (res)
                {
                    if (!string.IsNullOrEmpty(PlayerPhone.Value.Trim()))
                    {
                        // The shared player gets the untrimmed input, while the request above sent
                        // the trimmed text.
                        ValueUtility.Instance.GetPlayer.Phone = PlayerPhone.Value;
                    }
                    if (!string.IsNullOrEmpty(PlayerPassword.Value.Trim()))
                    {
                        ValueUtility.Instance.GetPlayer.Password = PlayerPassword.Value;
                    }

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
            Exception.Value = e.Message;
            Fsm.Event(Failed);
        }
        base.OnEnter();
    }

   

}
