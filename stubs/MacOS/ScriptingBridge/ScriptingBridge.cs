// Stands for macOS ScriptingBridge (scripting other applications); no application can be scripted on Linux.
// LibraryMgrHelper imports the namespace but calls nothing in it.
namespace ScriptingBridge
{
    public class SBApplication
    {
    }
}
