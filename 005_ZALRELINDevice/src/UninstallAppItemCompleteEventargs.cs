/*
 * Event data for one finished uninstall, pairing the app with its outcome, which is narrowed to OK
 * or Fail.
 */
using System;

namespace ZALRELIN.Device
{
    public class UninstallAppItemCompleteEventargs : EventArgs
    {
        private IAppItem app;
        private SyncResult result;

        public UninstallAppItemCompleteEventargs(IAppItem app, SyncResult result)
        {
            this.app = app;
            this.result = result;
        }

       
        public IAppItem AppItem
        {
            get { return app; }
        }

        public SyncResult Result
        {
            get 
            {
                // Any SyncResult value other than OK or Fail is reported as Fail, so handlers only
                // ever see two outcomes.
                if(result == SyncResult.OK || result == SyncResult.Fail)
                    return result;
                else
                    return SyncResult.Fail;
 
            }
        }
    }

}
