/*
 * Main page contract: holds a current button, shows or refreshes pages by type, releases resource
 * pages, and starts connecting a device.
 */
using WUL.Ctrls;
using ZALRELIN.Device;
namespace IxtaDor
{
    public interface IMainPage : IResPage
    {
        GButton CurrentButton { get; set; }
        void ShowPage(PageType pageType);
        void ReleaseResPages();
        void StartConnect(IMobileDevice device);
        void RefreshData(PageType pageType);
    }
}
