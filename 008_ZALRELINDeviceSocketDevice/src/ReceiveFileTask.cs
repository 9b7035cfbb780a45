/*
 * A task that keeps the content string given at construction beside the client held by
 * TransferTask; OnWork reports success at once.
 */
namespace ZALRELIN.Device.SocketDevice
{
    public class ReceiveFileTask:TransferTask
    {
        protected string content;
        
        public ReceiveFileTask(string content,AsynchronousClient client)
            : base(client)
        {
            this.content = content;
        }

        protected override bool OnWork(object workUserState)
        {
            return true;
        }
    }
}
