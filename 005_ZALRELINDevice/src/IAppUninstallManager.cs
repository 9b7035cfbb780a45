using System.Collections.Generic;

namespace ZALRELIN.Device
{
	/// <summary>
	/// 应用管理接口
	/// </summary>
	public interface IAppUninstallManager
	{
		/// <summary>
		/// 扫描设备上已经安装的App，限制的天数
		/// </summary>
		/// <param name="limitedDays">限制天数</param>
		/// <param name="scaningChanged">扫描设备App变化的委托</param>
		/// <param name="changed">设备上读取到一组App时的扫描改变委托</param>
		/// <returns></returns>
		///<param name="complete">扫描完成的委托</param>
		IAsyncTask ScanApps( int limitedDays, AppItemChangedHandler scaningChanged, AppItemChangedHandler changed, SyncCompletedHandler complete, object userState);

		/// <summary>
		/// 卸载某些App,会自动从App列表中移除
		/// </summary>
		/// <param name="items">列表</param>
		/// <param name="uninstallChanged">回调函数委托</param>
		/// <param name="complete">卸载完成的委托</param>
		/// <param name="userState">用户状态</param>
		IAsyncTask UninstallApps(List<IAppItem> items, AppItemChangedHandler uninstallChanging, UninstallAppItemCompletedHandler uninstallChanged, SyncCompletedHandler complete, object userState);


		/// <summary>
		/// 此设备上的App
		/// </summary>
		List<IAppItem> UninstallingApps { get; }

		/// <summary>
		/// 安装App的总个数
		/// </summary>
		int AppTotalCount { get; }

		/// <summary>
		/// 设备上的App
		/// </summary>
		List<IAppItem> DeviceApps { get; }

	}

}
