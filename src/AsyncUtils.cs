/*
 * Loads assets from Resources. Sprite sheets load at once and are cached by path, while other
 * assets load asynchronously in a coroutine that hands the result to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class AsyncUtils
{
    /// <summary>
    /// Never cleared. After the first load of a path, later calls return the same array, including
    /// the empty array Resources.LoadAll gives when nothing matches.
    /// </summary>
    static Dictionary<string, Sprite[]> _sprites = new Dictionary<string, Sprite[]>();
    public static Sprite[] LoadSpritesAsync(this MonoBehaviour behavior, string path)
    {
        if (!_sprites.TryGetValue(path, out var sprs))
        {
            sprs = Resources.LoadAll<Sprite>(path);
            _sprites[path] = sprs;
        }
        return sprs;
    }

    public static void LoadResAsync<TRes>(this MonoBehaviour behavior, string path, Action<TRes> callback) where TRes : UnityEngine.Object
    {
        // The coroutine runs on InitMarketBehavior's instance rather than on the caller, so it
        // keeps going if the calling object is disabled or destroyed.
        InitMarketBehavior.Instance.StartCoroutine(DoLoadResAsync(path, callback));
    }

    static IEnumerator DoLoadResAsync<TRes>(string path, Action<TRes> callback) where TRes : UnityEngine.Object
    {
        var res = Resources.LoadAsync<TRes>(path);
        yield return res;
        // If nothing loads at the path, the asset is null and the callback receives null.
        callback((TRes)res.asset);
    }
}
