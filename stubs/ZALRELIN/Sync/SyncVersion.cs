// Stand-in for the maker's ZALRELIN.Sync library (not in the repo): the sync version a page starts from.
namespace ZALRELIN.Sync
{
    public static class SyncVersion
    {
        public const int Normal = 0;
    }
}
