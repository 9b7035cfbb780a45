// Stand-in for the Aliyun OSS SDK (Aliyun.OSS, not served as a package): puts and gets objects with plain HTTP requests.
using System;
using System.IO;
using System.Net;
using Aliyun.OSS.Common;

namespace Aliyun.OSS.Common
{
    public class ClientConfiguration
    {
        public int ConnectionTimeout { get; set; } = 100000;
        public int MaxErrorRetry { get; set; } = 3;
    }
}

namespace Aliyun.OSS
{
    public class ObjectMetadata
    {
    }

    public class PutObjectResult
    {
        public HttpStatusCode HttpStatusCode { get; set; }
    }

    public class OssObject
    {
        public Stream Content { get; set; }
    }

    /// <summary>
    /// An object is addressed as &lt;service&gt;/&lt;bucket&gt;/&lt;key&gt;. The service is the
    /// environment variable ALIYUN_OSS_URL (e.g. the loopback stand-in), else the endpoint given.
    /// The access key id and security token go in the x-oss-access-key-id and x-oss-security-token headers.
    /// </summary>
    public class OssClient
    {
        readonly string service;
        readonly string accessKeyId;
        readonly string securityToken;
        readonly ClientConfiguration configuration;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret, string securityToken, ClientConfiguration configuration)
        {
            service = (Environment.GetEnvironmentVariable("ALIYUN_OSS_URL") ?? endpoint).TrimEnd('/');
            this.accessKeyId = accessKeyId;
            this.securityToken = securityToken;
            this.configuration = configuration;
        }

        public PutObjectResult PutObject(string bucketName, string key, string fileToUpload)
        {
            return PutObject(bucketName, key, fileToUpload, new ObjectMetadata());
        }

        /// <summary>Sends the file with PUT; a refusal throws WebException.</summary>
        public PutObjectResult PutObject(string bucketName, string key, string fileToUpload, ObjectMetadata metadata)
        {
            HttpWebRequest request = CreateRequest("PUT", bucketName, key);
            using (FileStream file = File.OpenRead(fileToUpload))
            {
                request.ContentLength = file.Length;
                using (Stream body = request.GetRequestStream())
                    file.CopyTo(body);
            }
            using (var response = (HttpWebResponse)request.GetResponse())
                return new PutObjectResult { HttpStatusCode = response.StatusCode };
        }

        public OssObject GetObject(string bucketName, string key)
        {
            HttpWebRequest request = CreateRequest("GET", bucketName, key);
            var content = new MemoryStream();
            using (WebResponse response = request.GetResponse())
            using (Stream body = response.GetResponseStream())
                body.CopyTo(content);
            content.Position = 0;
            return new OssObject { Content = content };
        }

        HttpWebRequest CreateRequest(string method, string bucketName, string key)
        {
            var request = (HttpWebRequest)WebRequest.Create(service + "/" + bucketName + "/" + key);
            request.Method = method;
            request.Timeout = configuration.ConnectionTimeout;
            request.Headers["x-oss-access-key-id"] = accessKeyId;
            request.Headers["x-oss-security-token"] = securityToken;
            return request;
        }
    }
}
