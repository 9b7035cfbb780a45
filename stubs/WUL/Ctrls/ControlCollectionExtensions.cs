// Stands for WUL's insert-at-position on a control's child list (ControlCollection.Insert), which WinForms lacks.

namespace WUL.Ctrls
{
    public static class ControlCollectionExtensions
    {
        /// <summary>
        /// Adds the control and moves it to position index of the list.
        /// </summary>
        public static void Insert(this System.Windows.Forms.Control.ControlCollection controls, int index, System.Windows.Forms.Control control)
        {
            controls.Add(control);
            controls.SetChildIndex(control, index);
        }
    }
}
