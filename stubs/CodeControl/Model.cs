// Replaces CodeControl's Model: registered on creation (also when Newtonsoft builds one), notifies bound controllers.
using System;
using System.Linq;
using CodeControl.Internal;
using Newtonsoft.Json;

namespace CodeControl
{
    /// <summary>
    /// Each new model gets the next numeric Id and joins ModelRegistry. Delete removes it from the
    /// registry and fires Deleted once, then clears that event's subscribers.
    /// </summary>
    public abstract class Model
    {
        static long lastId;

        [JsonIgnore]
        public string Id { get; private set; }

        internal event Action Changed;
        internal event Action Deleted;

        protected Model()
        {
            Id = System.Threading.Interlocked.Increment(ref lastId).ToString();
            ModelRegistry.Add(this);
        }

        public void NotifyChange()
        {
            var h = Changed;
            if (h != null) h();
        }

        public void Delete()
        {
            ModelRegistry.Remove(this);
            var h = Deleted;
            Deleted = null;
            if (h != null) h();
        }

        public static T First<T>() where T : Model
        {
            return ModelRegistry.All<T>().FirstOrDefault();
        }

        public static void DeleteAll()
        {
            DeleteAll<Model>();
        }

        public static void DeleteAll<T>() where T : Model
        {
            foreach (var m in ModelRegistry.All<T>()) m.Delete();
        }
    }
}
