/*
 * Routes on whether this counts as a first login, using the login counter saved with ES2. A
 * missing counter, or a stored value of 1 or less, fires Yes. A larger value fires No, and any
 * exception fires Failed with its message.
 */
namespace Assets.Scripts.CustomActions
{
    using HutongGames.PlayMaker;

    using System;

    using UnityEngine;

    public class FirstLogin : FsmStateAction
    {
        public FsmEvent Yes;
        public FsmEvent No;
        public FsmEvent Failed;
        public FsmString Exception;
        public override void OnEnter()
        {
            try
            {
                if (ES2.Exists(StaticValue.LoginCounter))
                {
                    var res = ES2.Load<int>(StaticValue.LoginCounter);

                    // For example, a saved counter of 0 or 1 takes Yes, and 2 takes No.
                    if (res <= 1)
                    {
                        Fsm.Event(Yes);

                    }
                    else
                    {

                        Fsm.Event(No);
                    }
                }
                else
                {
                    Fsm.Event(Yes);
                }
            }
            catch (Exception e)
            {

                Fsm.Event(Failed);
                Exception.Value = e.Message;
            }

            base.OnEnter();
        }

    }
}
