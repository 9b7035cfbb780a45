/*
 * Reply sent back to the page as JSON, with the field names as keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Reflection;

namespace FeedbackOnline
{
    [Obfuscation(Exclude = false)]
    public class Response
    {
        public int status;
        public string action;
        public string session_id;
        public string msg;
        public string operationName;
        public Dictionary<string, string> result;

        /// <summary>
        /// msg comes after operationName in the parameter list, the reverse of the field order.
        /// </summary>
        public Response(int status, string action, string session_id, string operationName, string msg, Dictionary<string, string> result)
        {
            this.status = status;
            this.action = action;
            this.session_id = session_id;
            this.msg = msg;
            this.result = result;
            this.operationName = operationName;
        }

        /// <summary>
        /// Formatting.None gives single-line JSON, e.g.
        /// {"status":200,"action":"WS_APP_GET_VERSION",...}.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.None);
        }
    }
}
