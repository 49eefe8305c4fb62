/*
 * PlayMaker action that turns a particle system's emission on or off. It finds the target object
 * (the FSM owner or a chosen object), takes its ParticleSystem, copies EmitParticle into
 * enableEmission and finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Shuriken")]
	[Tooltip("Emits a Particle(s) without overriding the Particle Systems parameters.")]
	public class ParticleSystemEmit : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject with the particleSystem to play")]
		[CheckForComponent(typeof(ParticleSystem))]
		public FsmOwnerDefault gameObject;
		[Tooltip("Emit Count")]
		public FsmBool EmitParticle;
				
		private ParticleSystem _ps;

		public override void Reset()
		{
			gameObject = null;
			
		}
		
		public override void OnEnter()
		{		
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			// Returning early here or below skips Finish, so the action stays unfinished in its
			// state.
			if (go == null) return;
			
			_ps = go.GetComponent<ParticleSystem>();
			if (_ps == null) return;

			// The two branches together copy the bool. When it is false, only new emission stops,
			// so particles already alive play out.
			if(EmitParticle.Value == true)
			{
				_ps.enableEmission = true;
			}
			else if (EmitParticle.Value == false)
			{
				_ps.enableEmission = false;
			}
			Finish();
		}
	}
}
