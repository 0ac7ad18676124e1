/*
 * Event data shared by the connect, disconnect and failed-to-connect events; the constructor does
 * not set ErrorMessage.
 */
using System;

namespace Priravex.BusinessLibrary.Bluetooth.Events
{
    public class DeviceConnectionEventArgs : EventArgs
    {

        public IBluetoothDevice Device { get; set; }

        public string ErrorMessage { get; set; }

        public DeviceConnectionEventArgs(IBluetoothDevice device)
        {
            Device = device;
        }
    }
}
