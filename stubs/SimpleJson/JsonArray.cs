// Replaces SimpleJson's JsonArray: a list that prints as JSON.
using System.Collections.Generic;

namespace SimpleJson
{
    public class JsonArray : List<object>
    {
        public override string ToString()
        {
            return SimpleJson.SerializeObject(this);
        }
    }
}
