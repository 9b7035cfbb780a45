namespace ZALRELIN.Device
{
    /// <summary>
    /// 垃圾文件的类型定义
    /// </summary>
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum RubbishFileType
    {
        /// <summary>
        /// 初始化状态
        /// </summary>
        None = 0,
        
        /// <summary>
        /// 日志文件
        /// </summary>
        LogFile = 1,
        
        /// <summary>
        /// 照片视频
        /// </summary>
        PhotoVideoCache = 2,
        
        /// <summary>
        /// iTunesRadio
        /// </summary>
        iTunesRadio = 3,
        
        /// <summary>
        /// iTunes同步文件
        /// </summary>
        iTunesSync = 4,
        
        /// <summary>
        /// App垃圾
        /// </summary>
        AppRubbish = 5,

        /// <summary>
        /// All values are explicit. ScanRubbish treats a type below 0 as all junk, and no named
        /// member has such a value.
        /// </summary>
        DownloadCache = 6
    }

}
