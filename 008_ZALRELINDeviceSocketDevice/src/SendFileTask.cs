/*
 * A task that, when run, passes its file info to the client's Send with a null second argument and
 * then returns true.
 */
namespace ZALRELIN.Device.SocketDevice
{
    public class SendFileTask:TransferTask
    {
        protected BaseFileInfo fileInfo;
        public SendFileTask(BaseFileInfo fileInfo, AsynchronousClient client)
            : base(client)
        {
            this.fileInfo = fileInfo;
        }

        protected override bool OnWork(object workUserState)
        {
            client.Send(fileInfo, null);
            return true;
        }
    }
}
