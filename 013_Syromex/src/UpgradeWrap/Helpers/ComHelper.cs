/*
 * Models named request parameters as Json.NET properties that carry a Post flag, which defaults to
 * false, plus a file variant that holds a COM stream and a file name. A file parameter is always
 * flagged as Post and has a null JSON value. It counts as empty only when it has neither a file
 * name nor a stream.
 */
using System.Runtime.InteropServices.ComTypes;
using Newtonsoft.Json.Linq;
using System.IO;

namespace Syromex.UpgradeWrap.Helpers
{
    internal class RequestParameter : JProperty
    {
        public bool Post;

        public RequestParameter(string name, string value) : this(name, value, false)
        { }

        public RequestParameter(string name, string value, bool post) : base(name, value)
        {
            Post = post;
        }

        public virtual bool IsEmpty
        {
            get { return false; }
        }
    }

    internal class RequestFileParameter : RequestParameter
    {
        public IStream Stream;
        public string FileName;

        public RequestFileParameter(string name, IStream stream, string fileName) : base(name, null)
        {
            Post = true;
            Stream = stream;
            FileName = fileName;
        }

        public override bool IsEmpty
        {
            get
            {
                return string.IsNullOrEmpty(FileName) && Stream == null;
            }
        }
    }
}
