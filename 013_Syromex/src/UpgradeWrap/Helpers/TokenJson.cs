/*
 * Token reply: code and msg wrap a data object whose access_token, expires_in, scope and
 * token_type are all strings, expiry included.
 */
using System.Reflection;

namespace Syromex.UpgradeWrap.Helpers{
	[Obfuscation]
	public class TokenJson{
		public string code { get; set; }
		public TokenJsonData data { get; set; }
		public string msg { get; set; }
	}
	[Obfuscation]
	public class TokenJsonData{
		public string access_token { get; set; }
		public string expires_in { get; set; }
		public string scope { get; set; }
		public string token_type { get; set; }
	}
}
