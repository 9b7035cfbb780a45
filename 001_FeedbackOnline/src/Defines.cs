/*
 * Read-only event argument types that carry an action name. ActionEventArgs adds JSON text and is
 * what JsCallManager raises; SizeEventArgs adds a width and height in its place. Values are fixed
 * at construction.
 */
using System;

namespace FeedbackOnline
{
    public class BaseEventArgs : EventArgs
    {
        private string action;

        public BaseEventArgs(string action)
        {
            this.action = action;
        }

        public string Action
        {
            get
            {
                return this.action;
            }
        }
    }

    public class ActionEventArgs : BaseEventArgs
    {
        private string json;

        /// <summary>
        /// Json holds the serialized Request or Response from JsCallManager; FeedbackForm passes
        /// the response text straight into the page.
        /// </summary>
        public ActionEventArgs(string action, string json): base(action)
        {
            this.json = json;
        }

        public string Json
        {
            get
            {
                return this.json;
            }
        }
    }

    public class SizeEventArgs : BaseEventArgs
    {
        private int width;
        private int height;

        public SizeEventArgs(string action, int width, int height) : base(action)
        {
            this.width = width;
            this.height = height;
        }

        public int Width
        {
            get
            {
                return this.width;
            }
        }

        public int Height
        {
            get
            {
                return this.height;
            }
        }
    }
}
