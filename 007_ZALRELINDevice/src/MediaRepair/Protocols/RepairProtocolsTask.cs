/*
 * Sends a Restart request to the device's diagnostics relay service and reports whether the device
 * answered with a Status of Success.
 */
using ZALRELIN.Device;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;
using ZALRELIN.Device.IOS.Utilities;

namespace ZALRELIN.Device.MediaRepair.Protocols
{
    class RepairProtocolsTask : AsyncTask
    {
        private AMDevice Device;

        public RepairProtocolsTask(AMDevice device, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            Device = device;
        }

        protected override bool OnWork(object userstate)
        {
            return this.Reboot();
        }
        
        private bool Reboot()
        {
            bool res = false;
            string diagProtocol = "com.apple.mobile.diagnostics_relay";
            // Devices whose ProductVersion major number is below 5 use the service name
            // com.apple.iosdiagnostics.relay instead.
            if (Device.Info.ProductVersion.Major < 5)
            {
                diagProtocol = "com.apple.iosdiagnostics.relay";
            }

            NSDictionary response = null;
            using (Service service = new Service(Device, diagProtocol))
            {
                if (service.Start())
                {
                    NSDictionary diagnostics = new NSDictionary();
                    diagnostics.Add("Request", "Restart");
                    // The request is a binary property-list dictionary holding Request = Restart.
                    // If sending fails, the receive step is skipped.
                    res = service.SendPacket(diagnostics, NSPropertyListFormat.Binary);
                    if(res)
                    {
                        res = service.ReceivePacket(ref response);
                        if (res)
                        {
                            // Success needs a non-null reply whose Status string equals "Success".
                            // A missing Status or any other value gives false.
                            res = response != null && response.TryGetString("Status") == "Success";
                        }
                    }
                }
            }
            return res;
        }
    }
}
