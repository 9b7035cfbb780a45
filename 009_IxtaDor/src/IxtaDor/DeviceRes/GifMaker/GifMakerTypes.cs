namespace IxtaDor.DeviceRes.GifMaker
{
    /// <summary>What a GIF is made from.</summary>
    public enum GifMakeType
    {
        ImagesToGif,
        VideoToGif
    }

    /// <summary>Where the GIF maker was opened from (sent to the statistics as "Convert_From").</summary>
    public enum GifMakerFromPosition
    {
        PC,
        Android
    }

    /// <summary>The EXIF orientation tag (0x0112) of a picture: which side of the picture is up.</summary>
    public enum EXIFOrientation
    {
        Unknown = 0,
        Top = 1,
        Bottom = 3,
        Left = 6,
        Right = 8
    }
}
