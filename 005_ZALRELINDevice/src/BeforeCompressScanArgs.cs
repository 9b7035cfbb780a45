/*
 * Read-only event data that BeforeCompressScanHandler delivers when photo-scan preparation ends.
 * It carries the result, an error text and code, and the photo total. All four values are set in
 * the constructors and exposed through getters only.
 */
using System;

namespace ZALRELIN.Device
{
    public class BeforeCompressScanArgs : EventArgs
    {
        private SyncResult result;
        private string errorText;
        private int errorCode;
        private int photoCount;
        /// <summary>
        /// Marks an error code that was not supplied, so ErrorCode reads -1 rather than 0, which
        /// the full constructor documents as normal.
        /// </summary>
        private const int defaultCode = -1;
        /// <summary>
        /// 准备扫描图片的结果事件参数
        /// </summary>
        /// <param name="result">扫描压缩图片准备的结果:OK:准备完成可以开始扫描;Fail:准备出错</param>
        /// <param name="errorText">文件夹无权限时异常提示信息</param>
        /// <param name="errorCode">文件夹无权限时异常码:1 ：照片库无权限；2:相机图片库无权限； 3：照片图集无权限；0:表示正常</param>
        /// <param name="photoCount">总共的图片数</param>
        public BeforeCompressScanArgs(SyncResult result, string errorText, int errorCode, int photoCount)
        {
            this.result = result;
            this.errorText = errorText;
            this.errorCode = errorCode;
            this.photoCount = photoCount;
        }

        /// <summary>
        /// For reports without folder-permission details, this chains to the full constructor with
        /// errorText set to "" and errorCode set to -1.
        /// </summary>
        public BeforeCompressScanArgs(SyncResult result, int photoCount)
			: this (result, "", defaultCode, photoCount)
        {
        }

        public SyncResult Result
        {
            get { return result; }
        }

        public string ErrorText
        {
            get { return errorText; }
        }

        public int ErrorCode
        {
            get { return errorCode; }
        }

        public int PhotoCount
        {
            get
            {
                return photoCount;
            }
        }
    }
}
