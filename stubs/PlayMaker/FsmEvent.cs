// Stand-in for PlayMaker's FsmEvent (an event is known by its name).
namespace HutongGames.PlayMaker
{
	public class FsmEvent
	{
		public FsmEvent(string name) { Name = name; }

		public string Name { get; private set; }

		public override string ToString() { return Name; }
	}
}
