// Stands for WUL.Localization.GML, the UI library's per-component language helper.
using System.Windows.Forms;

namespace WUL.Localization
{
    public static class GML
    {
        // Re-reads one component's text under the key "<FormName>.<ComponentName>", keeping its text as the default.
        public static void LoadComponentLangRes(System.Windows.Forms.Control component)
        {
            Form form = component.FindForm();
            string key = (form != null ? form.Name + "." : "") + component.Name;
            component.Text = ML.GetText(key, component.Text);
        }
    }
}
