namespace ZALRELIN.Device
{
    /// <summary>
    /// 清除级别
    /// </summary>
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum WipeLevel
    {
        /// <summary>
        /// 高级清除
        /// </summary>
        High = 0,

        /// <summary>
        /// 常规清除
        /// </summary>
        Medium = 1,

		/// <summary>
		/// 低级清除
		/// </summary>
		Lower = 2
    }
}
