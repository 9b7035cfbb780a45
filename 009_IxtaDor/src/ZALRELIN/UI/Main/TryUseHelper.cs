/*
 * Tracks limited trial-use counts for a set of features in an XML file under the user's local
 * application data folder, each count stored as text passed through AES.AESEncrypt.
 * CreateTryUseConfigFile has to run first: it creates the hidden folder and the file with default
 * counts, or, when the file already exists, adds only the nodes that are missing so stored counts
 * survive. Each feature has a remaining-count node and a partner node whose name adds Max;
 * ReadLeftTimes and ReadMaxTimes decrypt and parse these, and WriteLeftTimes stores a new
 * remaining count. Every lookup goes through GetXPath, so node names must stay distinct under the
 * root.
 */
using System;
using System.IO;

namespace ZALRELIN.UI.Main
{
    public class TryUseHelper
    {
        #region TryUese设置

        //通用表名(按功能类型进行封装区别)
        private const string TryLimitsFileName = "TryUsePrinciple.xml";

        //本功能大类
        private const string RootName = "TryUsePrinciple";


        //*****************************************音乐管理功能********************************
        //**************************************************************************
        //媒体
        private const string MediaNodeName = "Media";
        /// <summary>
        /// Default counts are strings because they go straight into AES.AESEncrypt; every feature
        /// starts at 10 except file transfer.
        /// </summary>
        private const string MediaValue = "10";
        //媒体限制值
        private const string MediaMaxNodeName = "MediaMax";
        /// <summary>
        /// Every Max node name is its base node name plus Max, which ReadMaxTimes relies on when it
        /// appends that suffix to the key it is given.
        /// </summary>
        private const string MediaMaxValue = "10";
        //**************************************************************************

        //*****************************************视频管理功能********************************
        //**************************************************************************
        //视频
        private const string VideoNodeName = "Video";
        private const string VideoValue = "10";
        //视频限制值
        private const string VideoMaxNodeName = "VideoMax";
        private const string VideoMaxValue = "10";

        //*****************************************照片管理功能********************************
        //**************************************************************************
        //照片
        private const string PhotoNodeName = "Photo";
        private const string PhotoValue = "10";
        //照片限制值
        private const string PhotoMaxNodeName = "PhotoMax";
        private const string PhotoMaxValue = "10";

        //相似照片
        private const string DeleteSimilarPhotoNodeName = "DeleteSimilarPhoto";
        private const string DeleteSimilarPhotoValue = "10";
        //相似照片限制值
        private const string DeleteSimilarPhotoMaxNodeName = "DeleteSimilarPhotoMax";
        private const string DeleteSimilarPhotoMaxValue = "10";

        //*****************************************备份管理功能********************************

        //**************************************************************************
        //联系人
        private const string ContactExportNodeName = "Information";
        /// <summary>
        /// The contact export entry is stored under the node name Information, so callers pass that
        /// text as the key.
        /// </summary>
        private const string ContactExportValue = "10";
        //联系人限制值
        private const string ContactExportMaxNodeName = "InformationMax";
        private const string ContactExportMaxValue = "10";

        //***************************************
        //特殊标记
        private const string FixMusicNodeName = "FixMusic";
        private const string FixMusicValue = "10";
        //特殊标记限制值
        private const string FixMusicMaxNodeName = "FixMusicMax";
        private const string FixMusicMaxValue = "10";

        //*****************************************Android音乐管理功能********************************
        //**************************************************************************
        //Android媒体
        private const string AndroidMediaNodeName = "AndroidMedia";
        /// <summary>
        /// Android entries are separate nodes with their own counts, so Android and non-Android
        /// features are counted independently.
        /// </summary>
        private const string AndroidMediaValue = "10";
        //Android媒体限制值
        private const string AndroidMediaMaxNodeName = "AndroidMediaMax";
        private const string AndroidMediaMaxValue = "10";

        //*****************************************Android视频管理功能********************************
        //**************************************************************************
        //Android视频
        private const string AndroidVideoNodeName = "AndroidVideo";
        private const string AndroidVideoValue = "10";
        //Android视频限制值
        private const string AndroidVideoMaxNodeName = "AndroidVideoMax";
        private const string AndroidVideoMaxValue = "10";

        //*****************************************Android照片管理功能********************************
        //**************************************************************************
        //Android照片
        private const string AndroidPhotoNodeName = "AndroidPhoto";
        private const string AndroidPhotoValue = "10";
        //Android照片限制值
        private const string AndroidPhotoMaxNodeName = "AndroidPhotoMax";
        private const string AndroidPhotoMaxValue = "10";


        //*****************************************Android备份管理功能********************************
        //**************************************************************************
        //联系人
        private const string AndroidContactExportNodeName = "AndroidInformation";
        private const string AndroidContactExportValue = "10";
        //联系人限制值
        private const string AndroidContactExportMaxNodeName = "AndroidInformationMax";
        private const string AndroidContactExportMaxValue = "10";

        //***************************************
        //特殊标记
        private const string AndroidFixMusicNodeName = "AndroidFixMusic";
        private const string AndroidFixMusicValue = "10";
        //特殊标记限制值
        private const string AndroidFixMusicMaxNodeName = "AndroidFixMusicMax";
        private const string AndroidFixMusicMaxValue = "10";


        // 文件传输功能次数限制 默认为40
        private const string FileTransferNodeName = "FileTransfer";
        /// <summary>
        /// 40 is the only default here that differs from 10.
        /// </summary>
        private const string FileTransferValue = "40";
        // 文件传输功能次数限制(最大值) 默认为40
        private const string FileTransferMaxNodeName = "FileTransferMax";
        private const string FileTransferMaxValue = "40";


        /// <summary>
        /// Joins LocalApplicationData, two fixed folder names, RootName and the file name; the
        /// directory part is rebuilt separately in CreateTryUseConfigFile and the two must stay
        /// identical.
        /// </summary>
        private static String TryUseFullFileName
        {
            get
            {
                return Path.Combine(Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                                                          "SyroMex"), "DrFoneTransfer"), RootName),TryLimitsFileName);
            }

        }

        /// <summary>
        /// Returns true when the file already existed or was just created with all its nodes, and
        /// false if any step threw.
        /// </summary>
        public static bool CreateTryUseConfigFile()
        {
            var ret = true;
            try
            {
                // For an existing file each node is added only if absent, so counts already
                // lowered by WriteLeftTimes are not reset to their defaults.
                if (File.Exists(TryUseFullFileName))
                {
                    //如果文件存在
                    if (!ContainKey(MediaNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, MediaNodeName, AES.AESEncrypt(MediaValue));
                    }
                    if (!ContainKey(MediaMaxNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, MediaMaxNodeName, AES.AESEncrypt(MediaValue));
                    }
                    if (!ContainKey(PhotoNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, PhotoNodeName, AES.AESEncrypt(PhotoValue));
                    }
                    if (!ContainKey(PhotoMaxNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, PhotoMaxNodeName, AES.AESEncrypt(PhotoMaxValue));
                    }
                    if (!ContainKey(DeleteSimilarPhotoNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, DeleteSimilarPhotoNodeName, AES.AESEncrypt(DeleteSimilarPhotoValue));
                    }
                    if (!ContainKey(DeleteSimilarPhotoMaxNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, DeleteSimilarPhotoMaxNodeName, AES.AESEncrypt(DeleteSimilarPhotoMaxValue));
                    }
                    if (!ContainKey(FixMusicNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, FixMusicNodeName, AES.AESEncrypt(FixMusicValue));
                    }
                    if (!ContainKey(FixMusicMaxNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, FixMusicMaxNodeName, AES.AESEncrypt(FixMusicMaxValue));
                    }

                    if (!ContainKey(ContactExportNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, ContactExportNodeName, AES.AESEncrypt(ContactExportValue));
                    }
                    if (!ContainKey(ContactExportMaxNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, ContactExportMaxNodeName, AES.AESEncrypt(ContactExportMaxValue));
                    }

                    if (!ContainKey(VideoNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, VideoNodeName, AES.AESEncrypt(VideoValue));
                    }
                    if (!ContainKey(VideoMaxNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, VideoMaxNodeName, AES.AESEncrypt(VideoMaxValue));
                    }


                    if (!ContainKey(AndroidMediaNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidMediaNodeName, AES.AESEncrypt(AndroidMediaValue));
                    }
                    if (!ContainKey(AndroidMediaMaxNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidMediaMaxNodeName, AES.AESEncrypt(AndroidMediaMaxValue));
                    }

                    if (!ContainKey(AndroidPhotoNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidPhotoNodeName, AES.AESEncrypt(AndroidPhotoValue));
                    }
                    if (!ContainKey(AndroidPhotoMaxNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidPhotoMaxNodeName, AES.AESEncrypt(AndroidPhotoMaxValue));
                    }

                    if (!ContainKey(AndroidFixMusicNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidFixMusicNodeName, AES.AESEncrypt(AndroidFixMusicValue));
                    }
                    if (!ContainKey(AndroidFixMusicMaxNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidFixMusicMaxNodeName, AES.AESEncrypt(AndroidFixMusicMaxValue));
                    }


                    if (!ContainKey(AndroidContactExportNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidContactExportNodeName, AES.AESEncrypt(AndroidContactExportValue));
                    }
                    if (!ContainKey(AndroidContactExportMaxNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidContactExportMaxNodeName, AES.AESEncrypt(AndroidContactExportMaxValue));
                    }

                    if (!ContainKey(AndroidVideoNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidVideoNodeName, AES.AESEncrypt(AndroidVideoValue));
                    }
                    if (!ContainKey(AndroidVideoMaxNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidVideoMaxNodeName, AES.AESEncrypt(AndroidVideoMaxValue));
                    }
                    
                    if (!ContainKey(FileTransferNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, FileTransferNodeName, AES.AESEncrypt(FileTransferValue));
                    }
                    if (!ContainKey(FileTransferMaxNodeName))
                    {
                        XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, FileTransferMaxNodeName, AES.AESEncrypt(FileTransferMaxValue));
                    }
                    
                    // Returns before the directory and file creation below, which assume no file
                    // exists yet.
                    return ret;
                }

                //如果没有，则创建这个xml文件
                //首先创建文件夹Local/SyroMex/DrFoneTransfer/TryUsePrinciple
                var tryuseDirectoryPath = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),"SyroMex"), "DrFoneTransfer"), RootName);
                // This path repeats the directory part of TryUseFullFileName; if the two drift
                // apart, the file is created in a folder this code did not make.
                if (!Directory.Exists(tryuseDirectoryPath))
                {
                    Directory.CreateDirectory(tryuseDirectoryPath);
                }
                var dirInfo = new DirectoryInfo(tryuseDirectoryPath);
                // Assigning Attributes replaces the directory's attributes with Hidden rather than
                // adding Hidden to them, and it runs even when the directory already existed.
                dirInfo.Attributes = FileAttributes.Hidden;
                //然后创建xml文件TryUsePrinciple.xml

                XmlHelper.CreateXmlDocument(TryUseFullFileName, RootName, "1.0", "utf-8", null);
                // The document and its root must exist before nodes are added under RootName; each
                // node then holds an encrypted default count.
                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, MediaNodeName, AES.AESEncrypt(MediaValue));
                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, MediaMaxNodeName, AES.AESEncrypt(MediaValue));

                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, VideoNodeName, AES.AESEncrypt(VideoValue));
                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, VideoMaxNodeName, AES.AESEncrypt(VideoMaxValue));

                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, PhotoNodeName, AES.AESEncrypt(PhotoValue));
                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, PhotoMaxNodeName, AES.AESEncrypt(PhotoMaxValue));

                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, DeleteSimilarPhotoNodeName, AES.AESEncrypt(DeleteSimilarPhotoValue));
                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, DeleteSimilarPhotoMaxNodeName, AES.AESEncrypt(DeleteSimilarPhotoMaxValue));

                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, ContactExportNodeName, AES.AESEncrypt(ContactExportValue));
                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, ContactExportMaxNodeName, AES.AESEncrypt(ContactExportMaxValue));

                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, FixMusicNodeName, AES.AESEncrypt(FixMusicValue));
                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, FixMusicMaxNodeName, AES.AESEncrypt(FixMusicMaxValue));


                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidMediaNodeName, AES.AESEncrypt(AndroidMediaValue));
                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidMediaMaxNodeName, AES.AESEncrypt(AndroidMediaMaxValue));

                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidVideoNodeName, AES.AESEncrypt(AndroidVideoValue));
                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidVideoMaxNodeName, AES.AESEncrypt(AndroidVideoMaxValue));

                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidPhotoNodeName, AES.AESEncrypt(AndroidPhotoValue));
                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidPhotoMaxNodeName, AES.AESEncrypt(AndroidPhotoMaxValue));

                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidContactExportNodeName, AES.AESEncrypt(AndroidContactExportValue));
                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidContactExportMaxNodeName, AES.AESEncrypt(AndroidContactExportMaxValue));

                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidFixMusicNodeName, AES.AESEncrypt(AndroidFixMusicValue));
                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, AndroidFixMusicMaxNodeName, AES.AESEncrypt(AndroidFixMusicMaxValue));

                // When adding a feature, add its pair both here and in the existing-file branch,
                // so new files and older files end up with the same nodes.
                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, FileTransferNodeName, AES.AESEncrypt(FileTransferValue));
                XmlHelper.CreateXmlNodeByXPath(TryUseFullFileName, RootName, FileTransferMaxNodeName, AES.AESEncrypt(FileTransferMaxValue));




            }
            catch (Exception ex)
            {
                // A failure from the folder, attribute, XML or encryption calls is only traced,
                // and the caller sees false.
                System.Diagnostics.Trace.WriteLine("CreateTryUseConfigFile:" + ex.ToString());
                return false;
            }

            return ret;
        }

        private static string GetXPath(string key)
        {
            // Builds a descendant search such as //TryUsePrinciple//Media for key Media; the root
            // name is written out here rather than taken from RootName, so the two must match.
            return "//TryUsePrinciple//" + key;
        }

        /// <summary>
        /// Returns the decrypted remaining count for key, or 0 for a null or empty key or for text
        /// that does not parse as an int. Only int.Parse sits inside the try, so a failure while
        /// reading or decrypting the node is not caught here.
        /// </summary>
        public static int ReadLeftTimes(string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                var xPath = GetXPath(key);
                // Example: key Media on a fresh file reads the node holding the encrypted "10",
                // decrypts it to "10" and returns 10.
                var value = AES.AESDecrypt(XmlHelper.GetXmlNodeInnerTextByXpath(TryUseFullFileName, xPath));
                try
                {
                    return int.Parse(value);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("ReadLeftTimesByKey:" + ex.ToString());
                    return 0;
                }
               
            }
            return 0;
        }
        /// <summary>
        /// Appends Max to the key, so ReadMaxTimes("Photo") reads the PhotoMax node; passing a Max
        /// name such as PhotoMax would look up PhotoMaxMax, which matches no node written here.
        /// </summary>
        public static int ReadMaxTimes(string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                var xPath = GetXPath(key+"Max");
                var value = AES.AESDecrypt(XmlHelper.GetXmlNodeInnerTextByXpath(TryUseFullFileName, xPath));
                try
                {
                    return int.Parse(value);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("ReadLeftTimesByKey:" + ex.ToString());
                    return 0;
                }

            }
            return 0;
        }
        /// <summary>
        /// Overwrites only the remaining-count node for key with the encrypted decimal text of
        /// value, so 9 is stored as encrypted "9"; the Max node is never changed here. A null or
        /// empty key does nothing, and a failure is traced and dropped, so callers cannot tell
        /// whether the write happened.
        /// </summary>
        public static void WriteLeftTimes(string key, int value)
        {
            if (!string.IsNullOrEmpty(key))
            {
                var xPath = GetXPath(key);
                
                try
                {
                    // The key is passed both in the XPath and as the node name argument.
                    XmlHelper.UpdateXmlNodeByXPath(TryUseFullFileName, xPath, key, AES.AESEncrypt(value.ToString()));
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("WriteLeftTimes:" + ex.ToString());
                }

            }
        }

        /// <summary>
        /// True when a node matches the key's XPath; CreateTryUseConfigFile uses it to decide which
        /// nodes to add. It does not check the key or whether the file exists.
        /// </summary>
        public static bool ContainKey(string key)
        {
            var xPath = GetXPath(key);
            return XmlHelper.GetXmlNodeByXpath(TryUseFullFileName, xPath) != null;
        }

        #endregion
    }
}
