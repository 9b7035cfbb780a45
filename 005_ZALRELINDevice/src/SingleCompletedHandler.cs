namespace ZALRELIN.Device
{
    /// <summary>
    /// 每获取一张图片回调
    /// </summary>
    /// <param name="size">获取图片的大小</param>
    /// <param name="photo">文件名</param>
    public delegate void SingleCompletedHandler(long size, IPhoto photo);

 
}
