namespace ZALRELIN.Device.SocketDevice
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Texts, links and files exchanged with one socket device. Every item sent or received is
    /// kept in the transfer list and written to the history table; a file's row gets its final
    /// status when its transfer ends.
    /// </summary>
    internal class FileTransferManager : IFileTransferManager
    {
        protected SocketDevice device;
        private FileItemList fileItems;

        public event ReceiveDateEventHandler ReceiveData;

        public FileTransferManager(SocketDevice device)
        {
            this.device = device;
            fileItems = new FileItemList(this);
            this.device.Connection.Client.ReceiveData += Client_ReceiveData;
        }

        /// <summary>
        /// A received file is already downloading when it arrives here.
        /// </summary>
        private void Client_ReceiveData(ItemType type, IFileItem item)
        {
            Keep(item);
            if (ReceiveData != null)
            {
                ReceiveData(type, item);
            }
        }

        /// <summary>
        /// Sends the text as a link when it is one http(s) address, else as a message. The item's
        /// status tells whether the channel took it.
        /// </summary>
        public IFileItem SendMessage(string text)
        {
            Uri uri;
            bool isLink = Uri.TryCreate(text.Trim(), UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
            BaseFileInfo info = NewBaseInfo(isLink ? TrsnferType.HTTPLink : TrsnferType.Text, text);
            FileItem item = new FileItem(info);
            item.Guid = info.id;
            item.DeviceID = device.Connection.DeviceInfo.PSN;
            item.IsSender = true;
            item.Status = (device.Connection.Client.Send(info, null) ? TransferStatus.Succeeded : TransferStatus.Failed).ToString();
            Keep(item);
            return item;
        }

        /// <summary>
        /// Uploads each file to the phone's FileUpload service, then tells the phone about it over
        /// the channel. The items come back with their transfers started.
        /// </summary>
        public List<IFileItem> SendFiles(string[] files)
        {
            List<IFileItem> items = new List<IFileItem>();
            AsynchronousClient client = device.Connection.Client;
            foreach (string file in files)
            {
                FileInfo local = new FileInfo(file);
                TransferFileInfo record = new TransferFileInfo();
                record.UUID = Guid.NewGuid().ToString();
                record.Name = local.Name;
                record.Path = local.FullName;
                record.Size = local.Length;
                record.CreateTime = (local.CreationTimeUtc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
                record.ModifyTime = (local.LastWriteTimeUtc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
                record.Status = TransferStatus.Transferring.ToString();

                BaseFileInfo info = NewBaseInfo(TrsnferType.Files, new TransferFileInfo[] { record });
                string url = "http://" + client.IPAddress.ToString() + ":" + client.ServerInfo.Services[ServiceType.FileUpload].ToString() + "/" + Uri.EscapeDataString(local.Name);
                FileItem item = new FileItem(info, record, local.FullName, url, true);
                item.Guid = record.UUID;
                item.DeviceID = device.Connection.DeviceInfo.PSN;
                item.IsSender = true;
                item.Status = TransferStatus.Transferring.ToString();
                item.GetFileTask().Completed += delegate(object sender, SyncCompletedEventArgs e)
                {
                    if (e.IsSuccessCompleted)
                    {
                        record.Status = TransferStatus.Succeeded.ToString();
                        client.Send(info, null);
                    }
                };
                Keep(item);
                item.StartFileTask();
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Lists the item and stores it; an item with a transfer is stored again with the
        /// transfer's outcome.
        /// </summary>
        private void Keep(IFileItem item)
        {
            lock (fileItems.SyncRoot)
            {
                fileItems.Add(item);
            }
            DBHelper.Save2DB(new List<IFileItem>() { item }, item.DeviceID);
            IAsyncTask task = item.GetFileTask();
            if (task != null)
            {
                task.Completed += delegate(object sender, SyncCompletedEventArgs e)
                {
                    ((FileItem)item).Status = (e.IsSuccessCompleted ? TransferStatus.Succeeded : e.Cancelled ? TransferStatus.Cancel : TransferStatus.Failed).ToString();
                    DBHelper.UpdateItem(item);
                };
            }
        }

        private static BaseFileInfo NewBaseInfo(TrsnferType type, object content)
        {
            double now = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            BaseFileInfo info = new BaseFileInfo();
            info.id = Guid.NewGuid().ToString();
            info.Type = type;
            info.Content = content;
            info.CreateTime = now;
            info.LastUpdateTime = now;
            return info;
        }
    }
}
