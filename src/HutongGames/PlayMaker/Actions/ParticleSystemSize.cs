/*
 * PlayMaker action that sets the start size of a particle system on the FSM owner or a chosen
 * object, then finishes in the same frame.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Shuriken")]
	[Tooltip("Emits a Particle(s) without overriding the Particle Systems parameters.")]
	public class ParticleSystemSize : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject with the particleSystem to play")]
		[CheckForComponent(typeof(ParticleSystem))]
		public FsmOwnerDefault gameObject;
		[Tooltip("Emit Count")]
		public FsmFloat ParticleSize;
				
		private ParticleSystem _ps;

		public override void Reset()
		{
			gameObject = null;
			
		}
		
		public override void OnEnter()
		{		
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			// A missing object or ParticleSystem returns before Finish, leaving the action
			// unfinished.
			if (go == null) return;
			
			_ps = go.GetComponent<ParticleSystem>();
			if (_ps == null) return;

			// startSize only affects particles emitted from now on. Those already alive keep their
			// size.
			_ps.startSize = ParticleSize.Value;
			
			Finish();
		}
	}
}
