// Replaces CodeControl's internal model bookkeeping: every live Model, by creation order.
using System.Collections.Generic;
using System.Linq;

namespace CodeControl.Internal
{
    /// <summary>
    /// A locked list of live models, emptied on engine reset. All returns a filtered copy.
    /// </summary>
    public static class ModelRegistry
    {
        static readonly List<Model> models = new List<Model>();

        static ModelRegistry()
        {
            UnityEngine.EngineLoop.OnReset += () => { lock (models) models.Clear(); };
        }

        internal static void Add(Model m)
        {
            lock (models) models.Add(m);
        }

        internal static void Remove(Model m)
        {
            lock (models) models.Remove(m);
        }

        public static List<T> All<T>() where T : Model
        {
            lock (models) return models.OfType<T>().ToList();
        }
    }
}
