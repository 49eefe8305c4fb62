// Stand-in for the Spine runtime's Spine.Event and EventData (never fired here).
namespace Spine
{
    public class Event
    {
        public EventData Data { get; private set; }

        public Event(EventData data) { Data = data; }
    }

    public class EventData
    {
        public string Name { get; private set; }

        public EventData(string name) { Name = name; }
    }
}
