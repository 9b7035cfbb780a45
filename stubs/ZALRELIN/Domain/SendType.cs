// Stand-in for the maker's ZALRELIN.Domain library (not in the repo): what a feedback mail carries.
namespace ZALRELIN.Domain
{
    public enum SendType
    {
        All,
        Log,
        Snapshot,
    }
}
