/*
 * Holds the string fields of an upgrade report, fills most of them from a CheckUpgradeFile and
 * renders them as a JSON object. SetParams copies twenty fields. The other five, installStart,
 * installEnd, install_params, is_roll_back and result, are not touched by it and must be assigned
 * separately before toString if they are to be reported.
 */
using System.Reflection;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Syromex.UpgradeWrap.Helpers{
	[Obfuscation]
	public class ReportParams
	{
		public string brand { get; set; }

		/// <summary>
		/// client_sign
		/// </summary>
		public string client_sign { get; set; }

		/// <summary>
		/// md5
		/// </summary>
		public string full_md5 { get; set; }

		/// <summary>
		/// file size
		/// </summary>
		public string full_size { get; set; }

		/// <summary>
		/// url
		/// </summary>
		public string full_url { get; set; }

		/// <summary>
		/// Not copied by SetParams; a reused instance keeps whatever value was assigned earlier.
		/// </summary>
		public string installStart { get; set; }

		public string installEnd { get; set; }

		/// <summary>
		/// install param
		/// </summary>
		public string install_params { get; set; }

		public string is_force { get; set; }

		/// <summary>
		/// Not copied by SetParams, unlike is_force.
		/// </summary>
		public string is_roll_back { get; set; }

		public string ok_path { get; set; }

		/// <summary>
		/// md5
		/// </summary>
		public string old_md5 { get; set; }

		/// <summary>
		/// url
		/// </summary>
		public string old_path { get; set; }

		/// <summary>
		/// old build number
		/// </summary>
		public string old_version { get; set; }

		/// <summary>
		/// md5
		/// </summary>
		public string patch_md5 { get; set; }

		/// <summary>
		/// file size
		/// </summary>
		public string patch_size { get; set; }

		/// <summary>
		/// url
		/// </summary>
		public string patch_url { get; set; }

		public string pid { get; set; }

		/// <summary>
		/// max remind freq
		/// </summary>
		public string remind_freq { get; set; }

		/// <summary>
		/// Not copied by SetParams, so it has to be assigned directly after the upgrade outcome is
		/// known.
		/// </summary>
		public string result { get; set; }

		public string skipped { get; set; }

		/// <summary>
		/// build number
		/// </summary>
		public string version { get; set; }

		/// <summary>
		/// string
		/// </summary>
		public string whats_new_content { get; set; }

		/// <summary>
		/// string
		/// </summary>
		public string whats_new_title { get; set; }

		public string wsid { get; set; }

		/// <summary>
		/// Builds a 25-entry dictionary keyed by the property names and serializes it, so unset
		/// properties appear as JSON null. This is a separate method; ToString is not overridden.
		/// </summary>
		public string toString(){
			var data = new Dictionary<string, string>(){
				{"brand", brand},
				{"client_sign", client_sign},
				{"full_md5", full_md5},
				{"full_size", full_size},
				{"full_url", full_url},
				{"installStart", installStart},
				{"installEnd", installEnd},
				{"install_params", install_params},
				{"is_force", is_force},
				{"is_roll_back", is_roll_back},
				{"ok_path", ok_path},
				{"old_md5", old_md5},
				{"old_path", old_path},
				{"old_version", old_version},
				{"patch_md5", patch_md5},
				{"patch_size", patch_size},
				{"patch_url", patch_url},
				{"pid", pid},
				{"remind_freq", remind_freq},
				{"result", result},
				{"skipped", skipped},
				{"version", version},
				{"whats_new_content", whats_new_content},
				{"whats_new_title", whats_new_title},
				{"wsid", wsid}
			};
			return JsonConvert.SerializeObject(data);
		}

		/// <summary>
		/// Each copied field is overwritten, with null when the source field is null; a null
		/// upgradeParams throws NullReferenceException before any field is set.
		/// </summary>
		public void SetParams(CheckUpgradeFile upgradeParams){
			this.brand = upgradeParams.brand;
			this.client_sign = upgradeParams.client_sign;
			this.full_md5 = upgradeParams.full_md5;
			this.full_size = upgradeParams.full_size;
			this.full_url = upgradeParams.full_url;
			this.is_force = upgradeParams.is_force;
			this.ok_path = upgradeParams.ok_path;
			this.old_md5 = upgradeParams.old_md5;
			this.old_path = upgradeParams.old_path;
			this.old_version = upgradeParams.old_version;
			this.patch_md5 = upgradeParams.patch_md5;
			this.patch_size = upgradeParams.patch_size;
			this.patch_url = upgradeParams.patch_url;
			this.pid = upgradeParams.pid;
			this.remind_freq = upgradeParams.remind_freq;
			this.skipped = upgradeParams.skipped;
			this.version = upgradeParams.version;
			this.whats_new_content = upgradeParams.whats_new_content;
			this.whats_new_title = upgradeParams.whats_new_title;
			this.wsid = upgradeParams.wsid;
		}
	}
}
