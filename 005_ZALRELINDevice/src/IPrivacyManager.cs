using System;
using System.Collections.Generic;
using System.Windows.Forms;



namespace ZALRELIN.Device
{
	/// <summary>
	/// Each async method reports through its completed callback, and the properties hold the
	/// results of the matching fetch. ClearBrowserAppCache alone is synchronous and returns a
	/// string.
	/// </summary>
	public interface IPrivacyManager
	{

		/// <summary>
		/// 开始获取历史记录
		/// </summary>
		/// <param name="completed"></param>
		IAsyncTask GetBrowserHistorylist(SyncCompletedHandler completed, Object userState);

		/// <summary>
		/// 开始清除历史记录
		/// </summary>
		/// <param name="completed"></param>
		IAsyncTask ClearBrowserHistorylist(SyncCompletedHandler completed, Object userState);

		/// <summary>
		/// 清除App Cache
		/// </summary>
		/// <param name="completed"></param>
		IAsyncTask ClearAppCache(SyncCompletedHandler completed, Object userState);

		/// <summary>
		/// 获取内存占用
		/// </summary>
		/// <param name="completed"></param>
		IAsyncTask GetPercentageofmemory(SyncCompletedHandler completed, Object userState);

		/// <summary>
		/// 优化内存占用
		/// </summary>
		/// <param name="completed"></param>
		IAsyncTask MemoryOptimization(SyncCompletedHandler completed, Object userState);

		/// <summary>
		/// 获取到浏览器列表
		/// </summary>
		/// <param name="completed"></param>
		IAsyncTask GetBrowserApplist(SyncCompletedHandler completed, Object userState);

		/// <summary>
		/// 获取App缓存数据的大小
		/// </summary>
		/// <param name="completed"></param>
		IAsyncTask GetAppCacheSize(SyncCompletedHandler completed ,Object userState);

		/// <summary>
		/// 清除浏览器内容
		/// </summary>
		/// <param name="pkg">选中的浏览器的包名</param>
		string ClearBrowserAppCache(string pkg,string deviceSN);

		/// <summary>
		/// 历史记录的总数
		/// </summary>
		int BeforeoptimizationMemory { get; }

		/// <summary>
		/// 内存优化之后的占用率
		/// </summary>
		int AfteroptimizationMemory { get; }

		/// <summary>
		/// 清除历史记录项数
		/// </summary>
		int BrowserHistoryCount { get; }

		/// <summary>
		/// 浏览器的历史记录大小
		/// </summary>
		long BrowserCacheSize { get; }

		/// <summary>
		/// Cookie和其它浏览器数据大小
		/// </summary>
		long BrowserDataSize { get; }

		/// <summary>
		/// 浏览器App名称列表
		/// </summary>
		List<String> BrowserAppNames { get; }

		/// <summary>
		///  App占用的总大小
		/// </summary>
		long AppCacheTotalSize { get; }
	}
}
