using System.Collections.Generic;

namespace ZALRELIN.Device
{
    /// <summary>
    /// 图片压缩的扫描实现
    /// </summary>
    public interface IImageCompressManager
    {
        /// <summary>
        /// 用户按下扫描按钮后，获得设备上总共多少张图片要扫描，扫描准备工作
        /// </summary>
        /// <param name="complete">图片库扫描准备完成事件</param>
        IAsyncTask ReadyCompressScan(BeforeCompressScanHandler complete, object userState);

		/// <summary>
        /// 扫描设备上需要压缩的图片
        /// </summary>
        /// <param name="scanChange">扫描时图片变化的委托实例</param>
        /// <param name="needcompressChange">每次需要压缩的图片通知扫描端的委托实例</param>
        /// <param name="complete">照片扫描完成时调用的委托实例</param>
        IAsyncTask ScanCompressImage(ScaningImageHandler scanChange, SingleCompletedHandler needcompressChange, SyncCompletedHandler complete, object userState);


        /// <summary>
        /// 根据选中的图片压缩清单进行压缩，压缩前进行备份
        /// </summary>
        /// <param name="SelectCompresslist">选中的压缩清单</param>
        /// <param name="photoBackupDir">压缩前备份图片的临时文件夹存放路径，由外面传入</param>      
        IAsyncTask CompressImage(IList<IPhoto> SelectCompresslist, string photoBackupDir, SingleCompletedHandler singleComplete, SyncCompletedHandler complete, object userState);

        /// <summary>
        /// 压缩单张图片
        /// </summary>
        /// <param name="compressingPhoto">需要压缩的图片</param>
        /// <param name="finished">压缩完成后通知的委托方法</param>
        void CompressSinglePhoto(IPhoto compressingPhoto, CompressPhotoCompleted finished);

        /// <summary>
        /// A compressed size of 0 in CompressPhotoCompleted signals a failed compression, so
        /// consumers must not treat 0 as a valid result.
        /// </summary>
        IPhotoList CompressingPhotos { get; }
    }
}
