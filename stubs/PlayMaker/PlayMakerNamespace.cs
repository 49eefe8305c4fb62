// Stand-in for PlayMaker's `PlayMaker` namespace: src imports it but calls nothing in it.
namespace PlayMaker
{
	public static class PlayMakerNamespace
	{
	}
}
