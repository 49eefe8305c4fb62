// Replaces Thread Ninja's Ninja markers; here every coroutine stays on the main loop, so both mean "next frame".
namespace CielaSpike
{
    public static class Ninja
    {
        public static readonly object JumpBack = new object();
        public static readonly object JumpToUnity = new object();
    }
}
