/*
 * Read-only view of a Bluetooth device plus calls to discover its services and disconnect;
 * MacAddress has no setter here, unlike on BluetoothDevice.
 */
using System;
using System.Collections.Generic;

namespace Priravex.BusinessLibrary.Bluetooth
{
    public interface IBluetoothDevice
    {
        string Name { get; }

        Guid Id { get; }

        DeviceState State { get; }

        IList<IBluetoothService> Services { get; }

        byte[] ScanRecord { get; }

        void DiscoverServices();

        int Rssi { get; }

        object NativeDevice { get; }

        string MacAddress { get; }

        void Disconnect();
    }
}
