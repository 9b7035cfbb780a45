namespace ZALRELIN.Device
{
	/// <summary>
	/// 清理内容扫描变更后的委托方法，用来显示面板上当前扫描的大小和数量以及进度
	/// </summary>
	/// <param name="sender">委托触发者</param>
	/// <param name="fileInfo">清理目标内容</param>
	public delegate void CleanContentChangedHandler(object sender, IRubbishFileInfo fileInfo);

}
