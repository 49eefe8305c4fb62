/*
 * Gives CodeControl controllers a way to receive a model and initialize: SetData stores the model
 * and then calls OnInitialize. InitializeObject loads a prefab from Resources, instantiates it and
 * passes the data to its component of type C.
 */
using CodeControl;
using UnityEngine;

public class BaseController<T> : Controller<T> where T : Model
{
    public virtual GameObject SetData(T data)
    {
        model = data;
        OnInitialize();
        return gameObject;
    }
    public static GameObject InitializeObject<C>(string prefAddress, T data) where C : BaseController<T>
    {
        var prefObj = Resources.Load<GameObject>(prefAddress);
        GameObject obj = Instantiate(prefObj);
        obj.GetComponent<C>().SetData(data);
        return obj;
    }
    protected override void OnInitialize()
    {

    }
}
