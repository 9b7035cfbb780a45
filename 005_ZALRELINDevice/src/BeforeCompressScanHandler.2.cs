namespace ZALRELIN.Device
{
    /// <summary>
    /// 扫描到一张图片时调用的委托
    /// </summary>
    /// <param name="photo">当前扫描的图片</param>
    public delegate void ScaningImageHandler(IPhoto photo );
}
