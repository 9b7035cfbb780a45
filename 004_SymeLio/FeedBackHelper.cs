// Entry point of the feedback helper program (FeedBackHelper.exe); its start is SymeLio.Program in the library.
internal static class FeedBackHelper
{
    [System.STAThread]
    private static void Main(string[] args) => SymeLio.Program.Main(args);
}
