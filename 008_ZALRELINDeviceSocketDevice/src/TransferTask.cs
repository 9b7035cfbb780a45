/*
 * A base task that stores the AsynchronousClient for subclasses; its own OnWork just returns true,
 * so subclasses override it to do their work.
 */
using ZALRELIN.Common;
namespace ZALRELIN.Device.SocketDevice
{
    public class TransferTask:AsyncTask
    {
        protected AsynchronousClient client;
        public TransferTask(AsynchronousClient client)
        {
            this.client = client;
        }

        protected override bool OnWork(object workUserState)
        {
            return true;
        }

    }
}
