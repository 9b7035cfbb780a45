/*
 * Callback signature that hands over a single IAppItem during app scans and uninstalls.
 */
namespace ZALRELIN.Device
{
    #region 声明委托

    public delegate void AppItemChangedHandler(IAppItem appItem);
    #endregion
}
