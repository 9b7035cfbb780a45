internal static class AssemblyInfo
{
    /// <summary>
    /// AssemblyVersion and VersionCode are separate constants and must be updated together.
    /// </summary>
    public const string AssemblyVersion = "1.0.0.23";
    public const int VersionCode = 23;
}
