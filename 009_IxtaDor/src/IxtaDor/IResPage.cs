using ZALRELIN.Device;

namespace IxtaDor
{
    /// <summary>
    /// A page that shows one device's resources and loads them on demand.
    /// </summary>
    public interface IResPage
    {
        IMobileDevice Device { get; set; }

        void LoadData();
    }
}
