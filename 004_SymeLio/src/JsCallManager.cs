/*
 * Handles requests posted from page script into the desktop host. Each call carries a JSON
 * request, which is deserialized, announced through DoneJsCall, answered with a status 200
 * response, and announced again through ResponseJsCall with the response JSON. The class is
 * COM-visible so that it can be exposed to script as a scripting object. Request and Response are
 * plain JSON shapes, and the EventArgs types carry the action name plus either JSON text or a
 * size.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Reflection;

namespace SymeLio
{
    /// <summary>
    /// js calls
    /// </summary>
    [ComVisible(true)]
    [Obfuscation]
    public class JsCallManager
    {
        public event StepChanged DoneJsCall = null;
        public event StepChanged ResponseJsCall = null;
        

        /// <summary>
        /// 如果返回 false, 则自己调用call_back
        /// </summary>
        public bool WSClientLabel
        {
            // Always true, so callers never take the self-callback path described above.
            get { return true; }


        }

        [Obfuscation]
        public void WSClientFunction(string json, string ClientSign)
        {
            // JSON without an action leaves action null, and the Equals call below then throws
            // NullReferenceException; a literal "null" payload makes requestMessage itself null.
            Request requestMessage = JsonConvert.DeserializeObject<Request>(json);
            // The event carries the request as re-serialized by Request.ToString rather than the
            // raw input, so unknown JSON properties are dropped.
            OnJsCallChanged(this, new ActionEventArgs(requestMessage.action, requestMessage.ToString()));

            Response response;
            
            // Only the version query fills result, with platform "win", Program.version and the
            // caller's ClientSign; every other action gets status 200 and an empty result.
            if(requestMessage.action.Equals("WS_APP_GET_VERSION"))
            {
            response = new Response(200, requestMessage.action, requestMessage.session_id,
                requestMessage.operationName, "", new Dictionary<string, string>() { { "platform", "win" }, { "version", Program.version } ,{ "client_sign", ClientSign }});
            } else {
            response = new Response(200, requestMessage.action, requestMessage.session_id,
                requestMessage.operationName, "", new Dictionary<string, string>());
            }
            // Responses are delivered only through this event, because the method itself returns
            // nothing.
            ResponseJsCallChanged(this, new ActionEventArgs(response.action, response.ToString()));
        }

        void OnJsCallChanged(object sender, BaseEventArgs e)
        {
            // Copying the delegate to a local first means that a handler removed on another thread
            // between the check and the call cannot cause a null invocation.
            StepChanged eh = DoneJsCall;
            if (eh != null)
            {
                eh(this, e);
            }
        }

        void ResponseJsCallChanged(object sender, BaseEventArgs e)
        {
            StepChanged eh = ResponseJsCall;
            if (eh != null)
            {
                eh(this, e);
            }
        }
    }

    [Obfuscation]
    public class Request
    {
        public string action;
        public string mode;
        public string session_id;
        public string version;
        public string operationName;
        /// <summary>
        /// "params" is a C# keyword, so the JSON property is mapped onto the field param.
        /// </summary>
        [JsonProperty(PropertyName = "params")]
        public Dictionary<string, string> param;

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    [Obfuscation]
    public class Response
    {
        public int status;
        public string action;
        public string session_id;
        public string msg;
        public string operationName;
        public Dictionary<string, string> result;
        public Response(int status, string action, string session_id,string operationName, string msg, Dictionary<string, string> result)
        {
            this.status = status;
            this.action = action;
            this.session_id = session_id;
            this.msg = msg;
            this.result = result;
            this.operationName = operationName;
        }

        public override string ToString()
        {
            // Writes compact single-line JSON with each field under its own name, such as status,
            // action and session_id.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.None);
        }
    }

    /// <summary>
    /// Base for the event payloads; it holds only the action name.
    /// </summary>
    public class BaseEventArgs : EventArgs
    {
        string action;
        public BaseEventArgs(string action)
        {
            this.action = action;

        }

        public string Action
        {
            get { return action; }
        }
    }

    public class ActionEventArgs : BaseEventArgs
    {
        string json;

        public ActionEventArgs(string action, string json)
            : base(action)
        {
            this.json = json;

        }


        public string Json
        {
            get { return this.json; }
        }
    }

    public class SizeEventArgs : BaseEventArgs
    {
        int width, height;

        public SizeEventArgs(string action, int width, int height)
            : base(action)
        {
            this.width = width;
            this.height = height;
        }

        public int Width
        {
            get { return this.width; }
        }

        public int Height
        {
            get { return this.height; }
        }
    }
}
