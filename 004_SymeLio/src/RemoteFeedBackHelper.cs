/*
 * Remoting object that uploads a feedback archive to Alibaba Cloud OSS in a separate helper
 * process and then exits that process. Callers get a proxy through CreateInstance, which names the
 * helper executable, while the helper registers its class factory at startup through
 * RegisterFactory. Both use single-use registration by default.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;
using Aliyun.OSS;
using Aliyun.OSS.Common;
using Syromex.Remoting;
using ZALRELIN.Common;
using System.IO;
using System.Diagnostics;

namespace SymeLio
{
    /// <summary>
    /// 远程反馈助手
    /// </summary> 
    public class RemoteFeedBackHelper : RemotingObject
    {
        RegistrationConnectionType connectionType;
        public RemoteFeedBackHelper()
            : base()
        {

        }

        public static RemoteFeedBackHelper CreateInstance()
        {
            return CreateInstance(RegistrationConnectionType.SingleUse);
        }
        public static RemoteFeedBackHelper CreateInstance(RegistrationConnectionType connectionType)
        {
            return (RemoteFeedBackHelper)RemotingHelper.CreateRemotingInstance("FeedBackHelper.exe",
                typeof(RemoteFeedBackHelper), connectionType);
        }

        /// <summary>
        /// 在窗体程序启动时即进行注册
        /// </summary>
        /// <returns>是否注册成功</returns>
        public static bool RegisterFactory()
        {
            return RegisterClassFactory(typeof(RemoteFeedBackHelper), RegistrationConnectionType.SingleUse);
        }

        /// <summary>
        /// 异步上传附件到OSS，参数为传入的文件路径
        /// </summary>
        public void UploadAttachment(string zipPath,
            string BucketName,
            string id, 
            string secret,
            string token,
            string skey,
            bool bDownload=false)
        {
            // The client is built from the id, secret and security token passed in, and the bucket
            // region is fixed by the endpoint URL.
            ClientConfiguration conf = new ClientConfiguration();
            OssClient client = new OssClient("https://oss-us-west-1.aliyuncs.com",
                                             id,
                                             secret,
                                             token,
                                             conf);

            if(null != client)
            {
                try
                {
                    // 上传日志
                    client.PutObject(BucketName, skey, zipPath);
                    Trace.WriteLine(string.Format("[Feedback] attachment uploaded, bucket={0} key={1} file={2}", 
                        BucketName, skey, zipPath));

                    // The whole folder that holds the archive is deleted after the upload,
                    // including any other files in it.
                    ClearTempDirectory(Path.GetDirectoryName(zipPath));

                    // 下载上面上传的文件（测试），不要删除！不能放到线程中！和上传的client有关
                    if (bDownload)
                    {
                        // 下载日志
                        OssObject obj = client.GetObject(BucketName, skey);
                        // The optional check download writes to a new randomly named .zip in the
                        // temp folder; FileMode.CreateNew throws if that name already exists.
                        FileStream fs = new FileStream(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".zip"), FileMode.CreateNew);
                        System.IO.StreamHelper.CopyTo(obj.Content, fs);
                        fs.Close();
                    }
                }
                catch (System.Exception)
                {
                }
            }

            // The process exits whether or not the upload succeeded, because all upload exceptions
            // are swallowed above.
            Syromex.Forms.SimpleApplication.Exit(); // 发送完就退出。

        }

        // 发送结束以后清理临时根目录以及临时日志文件
        private static void ClearTempDirectory(string dir)
        {
            // Deletion failures, such as a locked file, are ignored.
            try
            {
                Directory.Delete(dir, true);
            }
            catch (Exception)
            {
            }
        }
    }
}
