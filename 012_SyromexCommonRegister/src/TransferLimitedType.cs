namespace Syromex.Common.Register
{
    /// <summary>
    /// Which trial limit a job ran into; TrialTipForm picks its limit text from it.
    /// </summary>
    public enum TransferLimitedType
    {
        None,
        Medias,
        Photos,
        Contacts,
        Informations,
        FileType,
        phoneContactMax,
        Media,
        Sms,
        Count,
        DeviceToPc,
        Export2PC,
        Partitial_Product,
        WifiSendMessageAndAttachment,
    }
}
