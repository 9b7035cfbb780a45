// Stands for WUL.Ctrls.StatusChangedEventHandler, the UI library's "status text changed" callback of a task.
namespace WUL.Ctrls
{
    public delegate void StatusChangedEventHandler(string text);
}
