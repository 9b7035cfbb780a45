// Stands for WUL's GControls child list reached through a parent known only as a Control (GControl.Parent is a Control here).

namespace WUL.Ctrls
{
    public static class GControlsExtension
    {
        extension(System.Windows.Forms.Control control)
        {
            public GControlCollection GControls
            {
                get { return new GControlCollection(control); }
            }
        }
    }
}
