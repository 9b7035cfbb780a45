// Stands for the UI library's grid and image-list names (GGrid, GGridColumn, GImageList) that the program only names in alias lines, and the WUL.Ctrls sub-namespaces that files import but take no type from.
using System.ComponentModel;

namespace WUL.Ctrls
{
    public class GGrid : GControl
    {
    }

    public class GGridColumn
    {
    }

    public class GImageList : Component
    {
    }
}

namespace WUL.Ctrls.Update
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Ctrls.Menus
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Ctrls.Graphics
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Ctrls.AutoSize
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Ctrls.PhotoView
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Ctrls.GFolder
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Ctrls.Diagrams.Shapes
{
    internal static class NamespaceAnchor
    {
    }
}
