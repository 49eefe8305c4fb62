// Stand-in for the PlayMaker add-on base FsmStateActionAdvanced (everyFrame + OnActionUpdate).
namespace HutongGames.PlayMaker.Actions
{
	public abstract class FsmStateActionAdvanced : FsmStateAction
	{
		public bool everyFrame;

		public override void Reset()
		{
			everyFrame = false;
		}

		public override void OnUpdate()
		{
			OnActionUpdate();
			if (!everyFrame)
				Finish();
		}

		public abstract void OnActionUpdate();
	}
}
