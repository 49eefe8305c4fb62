// Replaces CodeControl's static Controller: makes a controller on a prefab (or a new object) and hands it its model.
using CodeControl.Internal;
using UnityEngine;

namespace CodeControl
{
    public static class Controller
    {
        public static T Instantiate<T>(string resourcePath, Model model, Transform parent) where T : MonoBehaviour
        {
            return Instantiate<T>(Resources.Load<GameObject>(resourcePath), model, parent);
        }

        public static T Instantiate<T>(Object prefab, Model model, Transform parent) where T : MonoBehaviour
        {
            var source = prefab as GameObject;
            if (source == null && prefab is Component) source = ((Component)prefab).gameObject;
            if (source == null) return Instantiate<T>(model, parent);
            return Attach<T>(Object.Instantiate(source, parent), model);
        }

        public static T Instantiate<T>(Model model, Transform parent) where T : MonoBehaviour
        {
            var go = new GameObject(typeof(T).Name);
            if (parent != null) go.transform.SetParent(parent, false);
            return Attach<T>(go, model);
        }

        // Puts T on an existing object (the one already there, else a new one) and initializes it.
        internal static T Attach<T>(GameObject target, Model model) where T : MonoBehaviour
        {
            var controller = target.GetComponent<T>();
            if (controller == null) controller = target.AddComponent<T>();
            var binding = controller as IModelBinding;
            if (binding != null) binding.Initialize(model);
            return controller;
        }
    }
}
