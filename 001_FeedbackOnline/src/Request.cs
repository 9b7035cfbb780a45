/*
 * Shape of a script call's JSON. The "params" key maps to param because params is a C# keyword,
 * and ToString serializes the whole object again.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Reflection;

namespace FeedbackOnline
{
    [Obfuscation(Exclude = false)]
    public class Request
    {
        public string action;
        public string mode;
        public string session_id;
        public string version;
        public string operationName;
        [JsonProperty(PropertyName = "params")]
        public Dictionary<string, string> param;

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
