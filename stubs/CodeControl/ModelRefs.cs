// Replaces CodeControl's ModelRefs<T>: an ordered list of model references; a deleted model leaves it.
using System.Collections;
using System.Collections.Generic;

namespace CodeControl
{
    public class ModelRefs<T> : IEnumerable<T> where T : Model
    {
        readonly List<T> items = new List<T>();

        public int Count { get { return items.Count; } }

        public void Add(T model) { items.Add(model); model.Deleted += () => items.Remove(model); }

        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }
}
