/*
 * Page contract that pairs a settable device with a read-only page type and a parameterless load.
 */
using WUL.Ctrls;
using ZALRELIN.Device;
namespace IxtaDor
{
    public interface INavigatePage
    {
        IMobileDevice Device { get; set; }
        PageType PageType { get; }
        void LoadData();
    }
}
