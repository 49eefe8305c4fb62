// Stand-in for the Spine runtime's Spine.Event and EventData (never fired here).
namespace Spine
{
    public class Event
    {
        public EventData Data { get; private set; }
    }

    public class EventData
    {
        public string Name { get; private set; }
    }
}
