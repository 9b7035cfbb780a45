// Stands for WUL.TaskManager.ProgressType, the UI library's choice between a measured progress bar and a waiting animation.
namespace WUL.TaskManager
{
    public enum ProgressType
    {
        AccurateProgress,
        Waitting,
    }
}
