/*
 * Contract that each platform adapter fulfils and that BluetoothAdapter and BluetoothManager
 * resolve through DependencyService. It covers state queries, the two timeouts, lists of found and
 * connected devices, discovery and connection events, and lifecycle and connection commands.
 */
using Priravex.BusinessLibrary.Bluetooth.Events;
using System;
using System.Collections.Generic;


namespace Priravex.BusinessLibrary.Bluetooth
{
    public interface IBluetoothAdapter
    {
        string GetStatus();
        string GetDeviceAddress();
        string GetDeviceName();
        string GetState();
        TimeSpan ScanTimeout { get; set; }
        TimeSpan ConnectionTimeout { get; set; }

        IList<IBluetoothDevice> ListDevices { get; }
        IList<IBluetoothDevice> ConnectedDevices { get; }

        event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscovered;

        event EventHandler<DeviceConnectionEventArgs> DeviceConnected;

        event EventHandler<DeviceConnectionEventArgs> DeviceDisconnected;

        event EventHandler<DeviceConnectionEventArgs> DeviceFailedToConnect;

        event EventHandler<EventArgs> OnBluetoothPowerOn;

        /// <summary>
        /// A plain EventHandler, with no custom event data.
        /// </summary>
        event EventHandler ScanTimeoutElapsed;

        void InitAdapter();
        void DeinitAdapter();
        void RestartAdapter();

        void ConnectToDevice(IBluetoothDevice device);

        void DisconnectDevice(IBluetoothDevice device);
        /// <summary>
        /// This parameterless overload reports its result as a bool, unlike the overload that takes
        /// a device.
        /// </summary>
        bool DisconnectDevice();

        void StartReset(byte[] byteArray, BluetoothDevice device);

        void InitBLE();

    }
}
