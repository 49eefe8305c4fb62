/*
 * PlayMaker action that pauses an enemy: on entering its state it takes the component of type
 * EnemyController from the assigned game object, calls Pause on it, and finishes in the same
 * frame.
 */
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;

namespace CustomPlaymakerActions 
{
	[ActionCategory("Chocolate Utility")]
	[Tooltip("create character")]
	public class PauseCharacter : FsmStateAction 
	{
		[Tooltip("UI Element")]
		public FsmInt RowNumber;
		public FsmInt TileNumber;
		public FsmGameObject Parent;
		public FsmGameObject EnemyController;
		public override void Reset()
		{
			// Clearing every slot means the state designer has to assign each one again after a
			// reset.
			this.Name = null;
			this.RowNumber = null;
			this.TileNumber = null;
			this.Parent = null;
			this.EnemyController = null;
		}
		public override void OnEnter()
		{
			// EnemyController must be set and must carry the component, since OnEnter checks
			// neither before calling Pause.
			EnemyController enemyController = this.EnemyController.Value.GetComponent<EnemyController>();
			
			enemyController.Pause();

			this.Finish();
		}
	}
}
