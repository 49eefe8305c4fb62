/*
 * Base action that supplies shared Success and Failed events and an ErrorMessage slot.
 */
using HutongGames.PlayMaker;
public class MyFsmStateAction : FsmStateAction
{
    public FsmEvent Success;

    public FsmEvent Failed;
    /// <summary>
    /// Subclasses such as LogOut and Login store their error text here.
    /// </summary>
    public FsmString ErrorMessage;
}
