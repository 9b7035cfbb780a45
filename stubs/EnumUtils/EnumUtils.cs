// Stands for the maker's enum helper (System.EnumUtils): the name of an enum value.
namespace System
{
    public static class EnumUtils
    {
        /// <summary>The declared name of the value; null when it has none.</summary>
        public static string GetName(Enum value)
        {
            return Enum.GetName(value.GetType(), value);
        }
    }
}
