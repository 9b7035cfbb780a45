using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Progress snapshot for one recoverable data type during a scan. Every property is a plain
    /// settable value with no validation.
    /// </summary>
    public class ScanMode
    {
        /// <summary>
        /// 设备项目的类型
        /// </summary>
        public RecoverDataType DataType
        {
            get;
            set;
        }
        /// <summary>
        /// 设备项目的项目数
        /// </summary>
        public int Counts
        {
            get;
            set;
        }
        /// <summary>
        /// 项目扫描的进度
        /// </summary>
        public int Progress
        {
            get;
            set;
        }
        /// <summary>
        /// 项目的总大小
        /// </summary>
        public int Size
        {
            // Size is an int, so a total above about 2 GB cannot be held here.
            get;
            set;
        }
        /// <summary>
        /// 扫描项目当前路径
        /// </summary>
        public string ScanInfoOne
        {
            get;
            set;
        }
        /// <summary>
        /// 扫描项目子项目
        /// </summary>
        public string ScanInfoTwo
        {
            get;
            set;
        }
    }
}
