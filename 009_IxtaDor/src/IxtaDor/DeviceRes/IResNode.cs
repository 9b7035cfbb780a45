using WUL.Ctrls;

namespace IxtaDor.DeviceRes
{
    /// <summary>A node of a resource tree (photos, music, video, information): its name, count, children and page.</summary>
    public interface IResNode
    {
        string Text { get; set; }

        int Count { get; set; }

        GCustomTreeNodeCollection Nodes { get; }

        bool IsSelected { get; set; }

        bool IsExpanded { get; set; }

        IResPage ResPage { get; }

        void EndEdit(bool isCancel);
    }
}
