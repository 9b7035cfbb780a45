/*
 * Host object that page script calls with a JSON request. WSClientFunction parses the request and
 * reports it through DoneJsCall. It then builds a status-200 reply that echoes action, session_id
 * and operationName, and hands the reply JSON out through ResponseJsCall. ComVisible lets the
 * browser's script reach the public members.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Newtonsoft.Json;
using ZALRELIN.Common;

namespace FeedbackOnline
{
    [ComVisible(true)]
    [ObfuscationAttribute(Exclude = false)]
    public class JsCallManager
    {
        #region 事件
        //执行完成后的动作
        public event StepChanged DoneJsCall;
        //响应web的js调用
        public event StepChanged ResponseJsCall;
        #endregion

        #region 属性
        /// <summary>
        /// Always true; a fixed property that script can read on this object.
        /// </summary>
        public bool WSClientLabel
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region 消息响应
        /// <summary>
        /// 提供js调用
        /// </summary>
        /// <param name="json"></param>
        [ObfuscationAttribute(Exclude = false)]
        public void WSClientFunction(string json)
        {
            // A null json makes DeserializeObject throw. A request with no action throws at the
            // Equals check below, after DoneJsCall has already been raised. Neither is caught
            // here.
            var request = JsonConvert.DeserializeObject<Request>(json);
            //1.执行js调用指令
            this.OnJsCallChanged(this, new ActionEventArgs(request.action, request.ToString()));
            //2.响应js调用
            Response response;
            // Only the version request gets data: platform "win", the host's ProductVersion and
            // FeedbackForm.clientSign. Every other action gets an empty result.
            if (request.action.Equals("WS_APP_GET_VERSION"))
            {
                response = new Response(200
                   , request.action
                   , request.session_id
                   , request.operationName
                    , ""
                    , new Dictionary<string, string> {
             { "platform","win"},
             { "version",Application.ProductVersion},
                        { "client_sign",FeedbackForm.clientSign}
            });
            }
            else
            {
                response = new Response(200
              , request.action
              , request.session_id
              , request.operationName
               , ""
               , new Dictionary<string, string> {
            });
            }
            this.ResponseJsCallChanged(this, new ActionEventArgs(response.action, response.ToString()));
        }

        /// <summary>
        /// The handler is copied to a local so that an unsubscribe between the null check and the
        /// call can't leave a null delegate. The sender passed on is always this, not the argument.
        /// </summary>
        private void OnJsCallChanged(object sender, BaseEventArgs e)
        {
            StepChanged doneJsCall = this.DoneJsCall;
            if (doneJsCall != null)
                doneJsCall((object)this, e);
        }

        private void ResponseJsCallChanged(object sender, BaseEventArgs e)
        {
            StepChanged responseJsCall = this.ResponseJsCall;
            if (responseJsCall != null)
                responseJsCall((object)this, e);
        }
        #endregion
    }
}
