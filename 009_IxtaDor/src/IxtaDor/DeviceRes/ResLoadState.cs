namespace IxtaDor.DeviceRes
{
    /// <summary>The phase an iOS transfer reports as the UserState of its progress; UpDown is the copy to or from the phone.</summary>
    public enum State
    {
        None,
        UpDown
    }
}
