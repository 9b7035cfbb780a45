namespace ZALRELIN.Device
{
    /// <summary>A local file sent to the phone.</summary>
    public class FileSource : FileProvider
    {
        public FileSource(string path)
            : base(path)
        {
        }
    }
}
