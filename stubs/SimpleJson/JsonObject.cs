// Replaces SimpleJson's JsonObject: a string-keyed dictionary that prints as JSON.
using System.Collections.Generic;

namespace SimpleJson
{
    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString()
        {
            return SimpleJson.SerializeObject(this);
        }
    }
}
