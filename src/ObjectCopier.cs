using Newtonsoft.Json;

public static class ObjectCopier
{
    /// <summary>
    /// Deep copy through JSON: the copy shares no object with the source.
    /// </summary>
    public static T MyClone<T>(T source)
    {
        if (source == null)
        {
            return default(T);
        }
        var settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
        return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source, settings), settings);
    }
}
