namespace ZALRELIN.Device
{
	/// <summary>
	/// 清理项目变更后的委托
	/// </summary>
	public delegate void CleaningItemChangedHandler(string appName,IRubbishFileInfo fileInfo);

}
