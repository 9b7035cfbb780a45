namespace IxtaDor.DeviceRes.Music
{
    /// <summary>Tells the step of the duplicate remover that was entered and the one left.</summary>
    public delegate void DevDelDuplicateMediaStepEventHandler(DeviceRemoveDuplicateMediaStep newStep, DeviceRemoveDuplicateMediaStep oldStep);
}
