namespace ZALRELIN.Tasks
{
    /// <summary>
    /// The running task, as the work it runs sees it: it can check for a cancel and wait.
    /// </summary>
    public interface IAsyncTaskExecution
    {
        bool IsCanceled { get; }

        bool Sleep(int milliseconds);
    }
}
