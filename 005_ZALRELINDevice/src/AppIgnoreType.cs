namespace ZALRELIN.Device
{
    /// <summary>
    /// iOS App的状态
    /// </summary>
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum AppIgnoreType
    {
        /// <summary>
        /// 正常状态
        /// </summary>
        Normal,
        /// <summary>
        /// 忽略此项
        /// </summary>
        Ignore,
        /// <summary>
        /// 保护不会被删除
        /// </summary>
        Protect
    }
}
