namespace ZALRELIN.Device
{
    /// <summary>
    /// 清除的步骤
    /// </summary>
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum WipeStep
    {
        /// <summary>
        /// 无类别
        /// </summary>
        None = 0,

        /// <summary>
        /// 备份设备数据
        /// </summary>
        Backup = 1,

        /// <summary>
        /// 关闭查找我的iphone
        /// </summary>
        OpenFindMyiPhone = 2,

        /// <summary>
        /// App
        /// </summary>
        App = 3,

        /// <summary>
        /// 铃声
        /// </summary>
        Media = 4,

        /// <summary>
        /// 照片
        /// </summary>
        Photo = 5,

        /// <summary>
        /// 设置
        /// </summary>
        Setting = 6,

        /// <summary>
        /// 联系人
        /// </summary>
        Contacts = 7,

        /// <summary>
        /// 信息
        /// </summary>
        Messages = 8,

        /// <summary>
        /// 通话记录
        /// </summary>
        CallHistory = 9,

        /// <summary>
        /// 日历与提醒事项
        /// </summary>
        CalendarAndReminder = 10,

        /// <summary>
        /// 备忘录
        /// </summary>
        Notes = 11,

        /// <summary>
        /// 语音备忘录
        /// </summary>
        VoiceMemo = 12,

        /// <summary>
        /// Safari书签
        /// </summary>
        SafariBookmark = 13,

        /// <summary>
        /// 照片
        /// </summary>
        EraserPhoto = 14,
        
        /// <summary>
        /// 清除手机上的iTunes备份
        /// </summary>
        EraseriTunesBackup = 15,

        /// <summary>
        /// 重启设备
        /// </summary>
        Reboot = 16,

        /// <summary>
        /// 自动擦除
        /// </summary>
        WipeData = 17,
        
        /// <summary>
        ///备份全部数据
        /// </summary>
        BackupiDevice = 18,
        
        /// <summary>
        ///恢复设备全部数据
        /// </summary>
        RestoreiDevice = 19,
        
        /// <summary>
        /// 强制重启
        /// </summary>
        RebootEfficient = 20
    }


}
