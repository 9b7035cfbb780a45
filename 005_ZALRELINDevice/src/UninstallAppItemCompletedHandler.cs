namespace ZALRELIN.Device
{
    /// <summary>
    /// 卸载一个应用完成时的回调
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="args">事件参数</param>
    public delegate void UninstallAppItemCompletedHandler(object sender, UninstallAppItemCompleteEventargs args);

  
}
