/*
 * PlayMaker action that sets the order in layer of the Renderer on the FSM owner or a chosen
 * object, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Shuriken")]
	[Tooltip("Emits a Particle(s) without overriding the Particle Systems parameters.")]
	public class ParticleSystemSortingLayer : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject with the particleSystem to play")]
		[CheckForComponent(typeof(ParticleSystem))]
		public FsmOwnerDefault gameObject;
		[Tooltip("Order In Layer")]
		public FsmInt OrderNum;
				
		private Renderer _renderer;

		public override void Reset()
		{
			gameObject = null;
			
		}
		
		public override void OnEnter()
		{		
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null) return;
			
			// Any Renderer qualifies, including the one a ParticleSystem adds.
			_renderer = go.GetComponent<Renderer>();
			// With no Renderer found, the action returns before Finish and stays unfinished.
			if (_renderer == null) return;

			// Within the same sorting layer, a higher order draws on top, so for example 5 draws
			// over 2.
			_renderer.sortingOrder = OrderNum.Value;
			
			Finish();
		}
	}
}
