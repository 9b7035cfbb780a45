namespace ZALRELIN.UI.DataCollectUtil
{
    /// <summary>
    /// Where transferred media came from, as reported in the transfer statistics.
    /// </summary>
    public enum TransferFromType
    {
        Device,
        PC,
        iTunes,
    }

    /// <summary>
    /// Why a transfer failed, as reported in the transfer statistics.
    /// </summary>
    public enum TransferFailType
    {
        None,
        Exception,
        FileNoExists,
        FileNoExsits,
        ConvertFail,
        NotEnoughSpace,
        WriteToiTunes,
        ManuCancel,
        transferFail,
    }
}
