using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// 准备压缩图片前的扫描委托，如果执行完成则实例化：EventArgs{BeforeCompressScanArgs}。
    /// </summary>
    /// <param name="args">扫描压缩图片准备的结果:OK:准备完成可以开始扫描;Fail:准备出错;Cancel:用户取消了</param>
    public delegate void BeforeCompressScanHandler(object sender, BeforeCompressScanArgs args);
}
