/*
 * Handler delegate for progress events, hidden from COM.
 */
using System.Runtime.InteropServices;

namespace Syromex.UpgradeWrap.Tasks
{
    [ComVisible(false)]
    public delegate void IProgressChangedEventHandler(object sender, IProgressChangedEventArgs e);
}
