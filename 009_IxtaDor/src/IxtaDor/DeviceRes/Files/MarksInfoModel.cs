namespace IxtaDor.DeviceRes.Files
{
    /// <summary>
    /// Describes a marked file or folder: its marked name and path, and its original name and path.
    /// </summary>
    public class MarksInfoModel
    {
        /// <summary>
        /// 标记文件/文件夹名称
        /// </summary>
        public string MarkName { get; set; }
        /// <summary>
        /// 标记文件/文件夹原路径
        /// </summary>
        public string SourcePath { get; set; }
        /// <summary>
        /// 标记类型
        /// </summary>
        public MarkType Type { get; set; }
        /// <summary>
        /// 标记文件/文件夹 路径
        /// </summary>
        public string FullPath { get; set; }

        /// <summary>
        /// 标记文件/文件夹原名称
        /// </summary>
        public string RealName { get; set; }
    }
}
