using System;

namespace ZALRELIN.UI.DeviceResources.Contacts.vCards
{
    /// <summary>
    /// Outcome of one vCard file or contact in an import or export.
    /// </summary>
    public enum ProgressState
    {
        Success,
        Fail,
        Failed,
        Error,
        Cancel
    }

    /// <summary>
    /// Progress of a vCard import or export: item Index (0-based) of Count, the file concerned and
    /// its outcome. A handler sets Cancel to stop the run.
    /// </summary>
    public class ProgressArgs : EventArgs
    {
        public ProgressArgs(int index, int count, string vCardFileName, ProgressState state)
        {
            Index = index;
            Count = count;
            this.vCardFileName = vCardFileName;
            State = state;
        }

        public int Index { get; private set; }

        public int Count { get; private set; }

        public string vCardFileName { get; private set; }

        public ProgressState State { get; private set; }

        public bool Cancel { get; set; }
    }

    public delegate void vCardProgressEventHandler(object sender, ProgressArgs e);
}
