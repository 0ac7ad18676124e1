/*
 * Event data for the adapter's DeviceDiscovered event, carrying the device that was found.
 */
using System;

namespace Priravex.BusinessLibrary.Bluetooth.Events
{
    public class DeviceDiscoveredEventArgs : EventArgs
    {

        public IBluetoothDevice Device { get; set; }

        public DeviceDiscoveredEventArgs(IBluetoothDevice device)
        {
            Device = device;
        }
    }
}
