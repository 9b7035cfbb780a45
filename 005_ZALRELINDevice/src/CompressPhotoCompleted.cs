using System.Drawing;

namespace ZALRELIN.Device
{
    /// <summary>
    /// 压缩一张图片完成后通知或则压缩图片失败通知
    /// </summary>
    /// <param name="compressedSize">压缩后的图片大小，如果是0表示压缩出错</param>
    /// <param name="compressedImg">压缩后的图片</param>
    public delegate void CompressPhotoCompleted(long compressedSize, Image compressedImg);

}
