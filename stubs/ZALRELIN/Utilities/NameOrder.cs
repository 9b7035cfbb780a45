// Stand-in for the maker's ZALRELIN.Utilities library (not in the repo): how contact names are ordered.
namespace ZALRELIN.Utilities
{
    /// <summary>The order of given and family name in a language.</summary>
    public enum NameOrder
    {
        GivenFamilyName,
        FamilyGivenName,
    }

    /// <summary>The user's name-order setting; Auto (0, the default) follows the language.</summary>
    public enum NameOrderConfig
    {
        Auto,
        GivenFamilyName,
        FamilyGivenName,
    }
}
