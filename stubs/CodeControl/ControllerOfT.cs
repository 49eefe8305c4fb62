// Replaces CodeControl's Controller<T>: a MonoBehaviour bound to one model (changes and deletion reach it).
using CodeControl.Internal;
using UnityEngine;

namespace CodeControl
{
    /// <summary>
    /// Setting the model property moves the Changed and Deleted subscriptions to the new model. By
    /// default, deletion destroys the GameObject and destruction unbinds the model.
    /// </summary>
    public abstract class Controller<T> : MonoBehaviour, IModelBinding where T : Model
    {
        T bound;

        protected T model
        {
            get { return bound; }
            set { Bind(value); }
        }

        void IModelBinding.Initialize(Model m)
        {
            model = (T)m;
            OnInitialize();
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnModelChanged()
        {
        }

        protected virtual void OnModelDeleted()
        {
            Destroy(gameObject);
        }

        protected virtual void OnDestroy()
        {
            Bind(null);
        }

        protected static TC Instantiate<TC>(string resourcePath, Model m, Transform parent) where TC : MonoBehaviour
        {
            return Controller.Instantiate<TC>(resourcePath, m, parent);
        }

        protected static TC Instantiate<TC>(Object prefab, Model m, Transform parent) where TC : MonoBehaviour
        {
            return Controller.Instantiate<TC>(prefab, m, parent);
        }

        protected static TC Instantiate<TC>(Model m, Transform parent) where TC : MonoBehaviour
        {
            return Controller.Instantiate<TC>(m, parent);
        }

        protected static TC ProInstantiate<TC>(Model m, GameObject target) where TC : MonoBehaviour
        {
            return Controller.Attach<TC>(target, m);
        }

        void Bind(T m)
        {
            if (ReferenceEquals(bound, m)) return;
            if (bound != null)
            {
                bound.Changed -= ModelChanged;
                bound.Deleted -= ModelDeleted;
            }
            bound = m;
            if (m != null)
            {
                m.Changed += ModelChanged;
                m.Deleted += ModelDeleted;
            }
        }

        // A destroyed controller whose subclass hid OnDestroy is dropped here instead.
        void ModelChanged()
        {
            if (this == null) { Bind(null); return; }
            OnModelChanged();
        }

        void ModelDeleted()
        {
            if (this == null) return;
            OnModelDeleted();
        }
    }
}
