namespace ZALRELIN.Device
{
    /// <summary>
    /// 清除类别个数
    /// </summary>
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum WipeSomeCategory
    {
        /// <summary>
        /// 无类别
        /// </summary>
        None = 0,
       
        /// <summary>
        /// 加密备份
        /// </summary>
        BackupEncry = 1,

        /// <summary>
        /// 联系人
        /// </summary>
        Contacts = 2,

        /// <summary>
        /// 信息
        /// </summary>
        Messages = 4,

        /// <summary>
        /// 通话记录
        /// </summary>
        CallHistory = 8,

        /// <summary>
        /// 日历与提醒事项
        /// </summary>
        CalendarAndReminder = 16,

        /// <summary>
        /// 备忘录
        /// </summary>
        Notes = 32,

        /// <summary>
        /// 语音备忘录
        /// </summary>
        VoiceMemo = 64,

        /// <summary>
        /// Safari书签
        /// </summary>
        SafariBookmark = 128,

        /// <summary>
        /// 照片
        /// </summary>
        Photo = 256,

        /// <summary>
        /// App
        /// </summary>
        App = 512,

        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        RestoreiDevice = 1024,

        /// <summary>
        /// 自动擦除
        /// </summary>
        WipeData = 2048,
    
        /// <summary>
        /// 重启设备
        /// </summary>
        RebootEfficient = 4096,

        /// <summary>
        /// 清除手机上的iTunes备份
        /// </summary>
        iTunesBackup = 8192,
        
        /// <summary>
        /// 关闭查找我的iphone
        /// </summary>
        OpenFindMyiPhone = 16384,
        
    }
}
