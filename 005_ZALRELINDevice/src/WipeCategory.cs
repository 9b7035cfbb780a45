namespace ZALRELIN.Device
{
    /// <summary>
    /// 清除类别
    /// </summary>
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum WipeCategory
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
        /// App
        /// </summary>
        App = 2,

        /// <summary>
        /// 铃声
        /// </summary>
        Media = 4,

        /// <summary>
        /// 照片
        /// </summary>
        Photo = 8,

        /// <summary>
        /// 设置
        /// </summary>
        Setting = 16,

        /// <summary>
        /// 自动擦除
        /// </summary>
        WipeData = 32,

        /// <summary>
        /// 关闭查找我的iPhone
        /// </summary>
        OpenFindMyiPhone = 64,

        /// <summary>
        /// 执行重置
        /// </summary>
        ResetFactory = 128,
    }
}
