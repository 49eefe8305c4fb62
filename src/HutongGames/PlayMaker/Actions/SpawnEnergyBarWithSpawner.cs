/*
 * PlayMaker action that clones a prefab or object carrying an EnergyBarSpawnerUGUI and hands back
 * both the clone and the bar it spawned. DoSpawn picks Network.Instantiate or
 * GameObject.Instantiate from networkInstantiate and places the clone at position and rotation. It
 * writes the clone to storeObject, then reads the spawner's instance and stores its game object in
 * storeBar. When everyFrame is set, OnUpdate repeats this every frame, so each frame makes a new
 * clone and overwrites both outputs.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using EnergyBarToolkit;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Energy Bar Toolkit")]
	[Tooltip("Spawns the uGUI Energy Bar with Spawner object attached")]
	public class SpawnEnergyBarWithSpawner : FsmStateAction
	{
		[Tooltip("Prefab or Game Object with Spawner attached.")]
		[RequiredField]
		[CheckForComponent(typeof(EnergyBarSpawnerUGUI))]
		public FsmGameObject gameObject;

		public FsmVector3 position;
		public FsmQuaternion rotation;

		[Tooltip("Use Network.Instantiate to create a Game Object on all clients in a networked game.")]
		public FsmBool networkInstantiate;

		[Tooltip("Usually 0. The group number allows you to group together network messages which allows you to filter them if so desired.")]
		public FsmInt networkGroup;

		[Tooltip("Spawned object will be stored here.")]
		[UIHint(UIHint.Variable)]
		public FsmGameObject storeObject;

		[Tooltip("Spawner bar object will be stored here.")]
		[UIHint(UIHint.Variable)]
		public FsmGameObject storeBar;

		/// <summary>
		/// When false, OnEnter spawns once and finishes. When true, the action keeps running and
		/// spawns again on each update.
		/// </summary>
		public bool everyFrame;

		public override void OnEnter()
		{
			DoSpawn();
			
			if (!everyFrame)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			DoSpawn();
		}

		void DoSpawn()
		{
			GameObject go;
			if (networkInstantiate.Value)
			{
				// networkGroup is passed through only on this networked path. The local path
				// ignores it.
				go = Network.Instantiate(gameObject.Value, position.Value, rotation.Value, networkGroup.Value) as GameObject;
			}
			else
			{
				go = GameObject.Instantiate(gameObject.Value, position.Value, rotation.Value) as GameObject;
			}
			// The clone is stored before the spawner lookup, so storeObject is set even if the
			// lines below throw.
			storeObject.Value = go;

			// The clone is expected to carry the spawner because the source object does. The
			// CheckForComponent attribute asks the editor to check this.
			EnergyBarSpawnerUGUI spawner = go.GetComponent<EnergyBarSpawnerUGUI>();
			
			// IsNone is true when no variable is chosen, and then the bar is simply not stored.
			if (!storeBar.IsNone)
				storeBar.Value = spawner.instance.gameObject;
		}

		public override void Reset()
		{
			gameObject = null;
			storeBar = null;
			// Position and rotation start in variable mode rather than with a fixed value.
			position = new FsmVector3 { UseVariable = true };
			rotation = new FsmQuaternion { UseVariable = true };
			networkInstantiate = false;
			networkGroup = 0;
		}
	}
}
