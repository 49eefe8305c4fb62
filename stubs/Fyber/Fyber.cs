// Stand-in for the Fyber SDK's FyberPlugin.Fyber start-up builder: starts nothing.
namespace FyberPlugin
{
    public class Fyber
    {
        public static bool Started;
        public static string StartedUserId;
        public string AppId { get; private set; }
        public string UserId { get; private set; }

        public static Fyber With(string appId)
        {
            return new Fyber { AppId = appId };
        }

        public Fyber WithUserId(string userId)
        {
            UserId = userId;
            return this;
        }

        /// <summary>
        /// Only records the start here; the Fyber SDK starts its session.
        /// </summary>
        public Settings Start()
        {
            Started = true;
            StartedUserId = UserId;
            return new Settings();
        }
    }

    public class Settings
    {
    }
}
