// Stand-in for PlayMaker's FsmOwnerDefault (the FSM's own GameObject, or one specified).
namespace HutongGames.PlayMaker
{
	public enum OwnerDefaultOption { UseOwner }

	public class FsmOwnerDefault
	{
		public FsmOwnerDefault() { GameObject = new FsmGameObject(); }

		public OwnerDefaultOption OwnerOption { get; set; }
		public FsmGameObject GameObject { get; set; }
	}
}
