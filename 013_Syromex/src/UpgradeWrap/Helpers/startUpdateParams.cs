/*
 * Gathers installer settings and formats them as a command line of /KEY="value" switches. Six
 * switches always appear, separated by single spaces. /SKIN is added only when Skin differs from
 * the empty string, so a null Skin still adds /SKIN="". For example, CurrentVersion "1.0" with the
 * other fields left at their defaults yields /CURVER="1.0" /NEWVER="" and so on up to
 * /PRODUCTNAME="".
 */
using System.Reflection;

namespace Syromex.UpgradeWrap.Helpers{
	[Obfuscation]
	public class startUpdateParams{
		public startUpdateParams(){
			this.CurrentVersion = string.Empty;
			this.NewVersion = string.Empty;
			this.CfgPath = string.Empty;
			this.InstallPath = string.Empty;
			this.Lang = string.Empty;
			this.ProductName = string.Empty;
			this.Skin = string.Empty;
		}

		public string CurrentVersion { get; set; }
		public string NewVersion { get; set; }
		public string CfgPath { get; set; }
		public string InstallPath { get; set; }
		public string Lang { get; set; }
		public string ProductName { get; set; }
		public string Skin { get; set; }

		public string toString(){
			var str = "";
			str += string.Format("/CURVER=\"{0}\" ", this.CurrentVersion);
			str += string.Format("/NEWVER=\"{0}\" ", this.NewVersion);
			str += string.Format("/CFGPATH=\"{0}\" ", this.CfgPath);
			str += string.Format("/INSTALLPATH=\"{0}\" ", this.InstallPath);

			str += string.Format("/LANG=\"{0}\" ", this.Lang);
			str += string.Format("/PRODUCTNAME=\"{0}\"", this.ProductName);

			if(Skin != string.Empty){
				str += string.Format(" /SKIN=\"{0}\"", this.Skin);
			}

			return str;
		}
	}

}
