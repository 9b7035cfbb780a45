namespace ZALRELIN.Device
{
    /// <summary>
    /// Progress of an operation whose arguments the handler may use to cancel it.
    /// </summary>
    public delegate void CancelableProgressChangedEventHandler<T>(object sender, T e);
}
