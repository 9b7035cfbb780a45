// Stand-in for the maker's ZALRELIN.Common library (not in the repo): a multipart form POST.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace ZALRELIN.Common
{
    /// <summary>Collects form fields and files and posts them as multipart/form-data.</summary>
    public class HttpUpload
    {
        private class Field
        {
            public string Name;
            public string Value;
            public string FileName;
            public string ContentType;
            public byte[] Data;
        }

        private readonly List<Field> fields = new List<Field>();

        public void SetFieldValue(string name, string value)
        {
            fields.Add(new Field { Name = name, Value = value });
        }

        public void SetFieldValue(string name, string fileName, string contentType, byte[] data)
        {
            fields.Add(new Field { Name = name, FileName = fileName, ContentType = contentType, Data = data });
        }

        /// <summary>Posts the fields to url; returns true on an HTTP success, with the response text.</summary>
        public bool Upload(string url, out string response)
        {
            response = string.Empty;
            string boundary = "----" + Guid.NewGuid().ToString("N");
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                using (Stream body = request.GetRequestStream())
                {
                    foreach (Field field in fields)
                    {
                        var head = new StringBuilder();
                        head.Append("--").Append(boundary).Append("\r\n");
                        if (field.Data == null)
                        {
                            head.AppendFormat("Content-Disposition: form-data; name=\"{0}\"\r\n\r\n", field.Name);
                            head.Append(field.Value).Append("\r\n");
                            Write(body, head.ToString());
                        }
                        else
                        {
                            head.AppendFormat("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n", field.Name, field.FileName);
                            head.AppendFormat("Content-Type: {0}\r\n\r\n", field.ContentType);
                            Write(body, head.ToString());
                            body.Write(field.Data, 0, field.Data.Length);
                            Write(body, "\r\n");
                        }
                    }
                    Write(body, "--" + boundary + "--\r\n");
                }
                using (var reply = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(reply.GetResponseStream()))
                {
                    response = reader.ReadToEnd();
                    return (int)reply.StatusCode >= 200 && (int)reply.StatusCode < 300;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("HttpUpload " + url, ex);
                return false;
            }
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
