/*
 * On each press of the Button on the same GameObject, loads a prefab asynchronously and
 * instantiates it under a parent GameObject. The parent comes from the parent field, else by tag,
 * else by name; a tag miss falls back to the name when one is set. Loading runs as a coroutine on
 * this component, and the instantiation happens in the callback once the request completes.
 */
using System;
using System.Collections;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ResourcesLoadAsync : MonoBehaviour
{
    public GameObject parent;
    public string parentTag;
    public string parentName;
    /// <summary>
    /// Segments are joined with "/", so {"UI","Panels","Shop"} becomes "UI/Panels/Shop", a
    /// Resources path without file extension.
    /// </summary>
    public string[] path;
    public bool LoadInCanvas = true;

    private Button button;

    void Start()
    {
        button = gameObject.GetComponent<Button>();
        button.onClick.AddListener(() => { LoadResource(); });
    }

    void LoadResAsync<TRes>(string path, Action<TRes> callback) where TRes : UnityEngine.Object
    {
        StartCoroutine(DoLoadResAsync(path, callback));
    }

    IEnumerator DoLoadResAsync<TRes>(string path, Action<TRes> callback) where TRes : UnityEngine.Object
    {
        ResourceRequest res = Resources.LoadAsync<TRes>(path);
        yield return res;
        // The cast gives null when nothing loads at the path or the asset is of another type, and
        // the callback still runs with that null.
        callback(res.asset as TRes);
    }

    void LoadResource()
    {
        GameObject Parent = null;
        if (parent != null)
        {
            Parent = parent;
        }
        else if (!string.IsNullOrEmpty(parentTag))
        {
            Parent = GameObject.FindWithTag(parentTag);
            if (Parent == null && !string.IsNullOrEmpty(parentName))
            {
                Parent = GameObject.Find(parentName);
            }
        }
        else if (!string.IsNullOrEmpty(parentName))
        {
            Parent = GameObject.Find(parentName);
        }
        else
        {
            Debug.LogError("No Parent Finded");
            return;
        }
        if (Parent == null)
        {
            Debug.LogError("No Parent Finded");
            return;

        }
        var res = string.Join("/", path);
        LoadResAsync<GameObject>(res, (prefab) =>
        {
            var instance = Instantiate(prefab, Parent.transform);
            // SetAsLastSibling moves the instance to the end of its siblings, so under a Canvas it
            // draws above them.
            if (LoadInCanvas)
            {
                instance.transform.SetAsLastSibling();
            }
            instance.SetActive(true);
            Parent.SetActive(true);
        });

    }

    private void OnDestroy()
    {
        button.onClick.RemoveListener(() => { LoadResource(); });
    }
}
