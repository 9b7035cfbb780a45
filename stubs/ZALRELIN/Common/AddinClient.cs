// Stand-in for the maker's ZALRELIN.Common library (not in the repo): registering the program's
// add-in entry (the entry class itself is Syromex.Common.Addin.AddinClient).
namespace ZALRELIN.Common
{
    public static class AddinClient
    {
        /// <summary>The add-in entry this process registered.</summary>
        public static Syromex.Common.Addin.AddinClient Current { get; private set; }

        public static void InitClient(Syromex.Common.Addin.AddinClient client)
        {
            Current = client;
        }
    }
}
