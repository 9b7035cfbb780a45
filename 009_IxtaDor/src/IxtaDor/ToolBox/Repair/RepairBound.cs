/*
 * Skinned panel framed by four edge images docked over a background skin.
 */
using System.Windows.Forms;

namespace IxtaDor.ToolBox.Repair
{
	[System.ComponentModel.ToolboxItem(true), System.ComponentModel.Designer("WUL.Ctrls.Design.ParentGControlDesigner, WUL.Ctrls.Design")]
	public partial class RepairBound : WUL.Ctrls.GUserControl
	{
		/// <summary>
		/// 初始化RepairBound类的新实例。
		/// </summary>
		public RepairBound()
		{
			// Creates, skins and docks the four edge images before the control is shown.
			InitializeComponent();			
		}
	}
}
