namespace IxtaDor.DeviceRes.App
{
    /// <summary>Where a row of the app list stands: idle, waiting for or running an install, uninstall or move, or failed.</summary>
    public enum AppStates
    {
        Normal,
        WaitInstal,
        Installing,
        WaitUninstall,
        Unistalling,
        WaitMovePlace,
        MovingPlace,
        MoveFailed,
        Failed,
        AppExsitInstallFail
    }
}
