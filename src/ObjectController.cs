/*
 * Abstract base pairing a typed Model property with SetDetail, which subclasses implement to
 * refresh their view.
 */
using UnityEngine;

public abstract class ObjectController<T> : MonoBehaviour where T : class {
    public abstract T Model { get; set; }
    public abstract void SetDetail();
}
