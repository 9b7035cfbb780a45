using System.Reflection;


namespace Syromex.UpgradeWrap.Helpers{
    [Obfuscation]
    public enum UpgradeWASErrorCode{
		UPGRADE_SUCESS = 0,

		/// <summary>
		/// The spelling of these names is used as is; renaming them breaks code that refers to
		/// them.
		/// </summary>
		UPGRADE_PARMA_FMT = 101, // 参数解析错误
		UPGRADE_INVALID_SEG = 102, // 非法的segment。

		UPGRADE_CREATE_TASK = 201, // 创建任务失败
		UPGRADE_GET_CONF = 202, // 获得配置失败
		UPGRADE_FILE = 203, // 获得文件失败
		UPGRADE_SERVER_RET = 204, // 服务器返回无效
		UPGRADE_BSDIFF = 205, // 打补丁失败
		UPGRADE_DOWN = 206, // 下载代找错误

		UPGRADE_ERR = 301, // 未知错误
	};
}
