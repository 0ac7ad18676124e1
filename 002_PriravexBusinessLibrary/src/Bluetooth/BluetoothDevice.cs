/*
 * Defines three connection states and a device class that keeps name, signal strength, state, id,
 * services and scan record in protected fields, which are set by the constructor or a subclass.
 * Disconnect and DiscoverServices call the IBluetoothDevice implementation from DependencyService
 * and pass nothing about this device.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Priravex.BusinessLibrary.Bluetooth
{
    public enum DeviceState
    {
        Disconnected,
        Connecting,
        Connected
    }

    public class BluetoothDevice : IBluetoothDevice
    {
        protected string _name;
        protected int _rssi;
        protected string _macAddress;
        protected DeviceState _state;
        protected object _nativeDevice;
        protected Guid _id;
        protected IList<IBluetoothService> _services;
        protected byte[] _scanRecord;

        /// <summary>
        /// Sets only id, name, rssi and state; MacAddress, NativeDevice, Services and ScanRecord
        /// stay null.
        /// </summary>
        public BluetoothDevice(Guid id, string name, int rssi, DeviceState state)
        {
            _id = id;
            _name = name;
            _rssi = rssi;
            _state = state;
        }
        /// <summary>
        /// Leaves every field at its default, so rssi is 0 and state is Disconnected, the first
        /// enum value.
        /// </summary>
        public BluetoothDevice()
        {
        }

        public virtual string Name
        {
            get
            {
                return _name;
            }
            set { if (value == "") { } }
        }
        public virtual int Rssi
        {
            get
            {
                return _rssi;
            }
        }
        public string MacAddress
        {
            get { return _macAddress; }
            // An empty string is ignored and the previous address is kept, while null is stored.
            set { if (value != "") _macAddress = value; }
        }
        public virtual DeviceState State
        {
            get
            {
                return _state;
            }
        }
        public virtual object NativeDevice
        {
            get
            {
                return _nativeDevice;
            }
            set { _nativeDevice = value; }
        }
        public virtual Guid Id
        {
            get
            {
                return _id;
            }
        }
        public virtual IList<IBluetoothService> Services
        {
            get
            {
                return _services;
            }
        }
        public virtual byte[] ScanRecord
        {
            get
            {
                return _scanRecord;
            }
        }

        public void Disconnect()
        {
            DependencyService.Get<IBluetoothDevice>().Disconnect();
        }

        public void DiscoverServices()
        {
            DependencyService.Get<IBluetoothDevice>().DiscoverServices();
        }
    }
}
