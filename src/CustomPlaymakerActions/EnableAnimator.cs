/*
 * A PlayMaker action that, on entering its state, enables or disables the Animator on the chest
 * GameObject according to animator_state, then sends the disable_animator event; Reset clears only
 * chest.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace CustomPlaymakerActions 
{
	[ActionCategory ("Chocolate Utility")]
	[Tooltip ("Enable Animator Component")]
	public class EnableAnimator: FsmStateAction
	{
		[Tooltip("GameObject")]
		public FsmBool animator_state;
		public FsmGameObject chest;
		public FsmEvent disable_animator;

		private Animator animator;

		public override void OnEnter ()
		{
			animator = chest.Value.GetComponent<Animator> ();
			animator.enabled = animator_state.Value;
			Fsm.Event(disable_animator);
		}

		public override void Reset ()
		{
			chest = null;
		}
	}
}
