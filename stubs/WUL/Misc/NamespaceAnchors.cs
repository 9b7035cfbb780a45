// Stands for the UI library's namespaces that the program imports but takes no type from: one internal type each, so the namespace exists.

namespace WUL
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.AppFoundation
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Collections
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.ComModelEx
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Common
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.ComponentImpl
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.ComponentModel
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Config
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Control.TextBox
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Controls
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Core
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Core.IO
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Core.Io
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Core.Utils
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Diagrams.Multimedia
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Drawing
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.ExceptionSupport
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Graphics
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Helper
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Interop
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Media
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Multimedia.FileCore
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Multimedia.GenericMedia
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Paths
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Reporting
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Resources
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Serialization
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.ServiceAgent
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Shared
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Threading
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Timers
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Tools
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Util
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Utilities
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Utility
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Win32
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.WinAPI
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.WsMultimedia
{
    internal static class NamespaceAnchor
    {
    }
}

namespace WUL.Zip
{
    internal static class NamespaceAnchor
    {
    }
}
