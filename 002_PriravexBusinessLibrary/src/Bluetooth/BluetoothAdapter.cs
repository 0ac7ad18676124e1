/*
 * Gives the shared library an adapter type that keeps timeouts, device lists and event plumbing
 * itself and passes each operation to the IBluetoothAdapter implementation that Xamarin.Forms
 * DependencyService returns. Platform code reports results back by calling the Raise methods,
 * which fire the matching events to subscribers. The operation methods are virtual, so a platform
 * subclass can override them instead of using the DependencyService lookup.
 */
using Priravex.BusinessLibrary.Bluetooth.Events;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Priravex.BusinessLibrary.Bluetooth
{
    public class BluetoothAdapter : IBluetoothAdapter
    {
        protected string _deviceAddress;
        protected string _deviceName;
        protected string _state;
        protected string _status;
        protected TimeSpan _scanTimeout;
        protected TimeSpan _connectionTimeout;
        /// <summary>
        /// Only a subclass can fill these lists; this class just exposes them through ListDevices
        /// and ConnectedDevices.
        /// </summary>
        protected IList<IBluetoothDevice> _listDevices;
        protected IList<IBluetoothDevice> _connectedDevices;


        public IList<IBluetoothDevice> ListDevices
        {
            get
            {
                return _listDevices;
            }
        }
        /// <summary>
        /// The value is only stored here; BluetoothManager sets 5 seconds on whichever adapter
        /// DependencyService returns.
        /// </summary>
        public TimeSpan ScanTimeout
        {
            get
            {
                return _scanTimeout;
            }
            set
            {
                _scanTimeout = value;
            }
        }
        public TimeSpan ConnectionTimeout
        {
            get
            {
                return _connectionTimeout;
            }
            set
            {
                _connectionTimeout = value;
            }
        }
        public IList<IBluetoothDevice> ConnectedDevices
        {
            get
            {
                return _connectedDevices;
            }
        }

        /// <summary>
        /// Each of these events starts with an empty handler, so the Raise methods can invoke it
        /// with no subscribers and without a null check.
        /// </summary>
        public event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscovered = (b, e) =>
        {
        };
        public event EventHandler<DeviceConnectionEventArgs> DeviceConnected = delegate { };
        public event EventHandler<DeviceConnectionEventArgs> DeviceDisconnected = delegate { };
        public event EventHandler<DeviceConnectionEventArgs> DeviceFailedToConnect = delegate { };
        public event EventHandler<EventArgs> OnBluetoothPowerOn = delegate { };
        /// <summary>
        /// It has no empty handler and no Raise method, so it stays null until something
        /// subscribes.
        /// </summary>
        public event EventHandler ScanTimeoutElapsed;

        /// <summary>
        /// The Raise methods let code outside this class, such as a platform implementation, fire
        /// the events, because C# only allows an event to be invoked from inside its declaring
        /// class.
        /// </summary>
        public void RaiseAddDiscoveredDevice(DeviceDiscoveredEventArgs arg)
        {
            DeviceDiscovered(this, arg);
        }
        public void RaiseAddConnectedDevice(DeviceConnectionEventArgs arg)
        {
            DeviceConnected(this, arg);
        }
        public void RaiseAddDisconnectedDevice(DeviceConnectionEventArgs arg)
        {
            DeviceDisconnected(this, arg);
        }
        public void RaiseAddFailedToConnectDevice(DeviceConnectionEventArgs arg)
        {
            DeviceFailedToConnect(this, arg);
        }
        public void RaiseAddBluetoothPowerOn(EventArgs arg)
        {
            OnBluetoothPowerOn(this, arg);
        }

        /// <summary>
        /// Each call looks up the implementation again through DependencyService instead of caching
        /// it, and returns that implementation's answer unchanged.
        /// </summary>
        public virtual string GetDeviceAddress()
        {
            return DependencyService.Get<IBluetoothAdapter>().GetDeviceAddress();
        }
        public virtual string GetDeviceName()
        {
            return DependencyService.Get<IBluetoothAdapter>().GetDeviceName();
        }
        public virtual string GetState()
        {
            return DependencyService.Get<IBluetoothAdapter>().GetState();
        }

        public virtual string GetStatus()
        {
            return DependencyService.Get<IBluetoothAdapter>().GetStatus();
        }

        public virtual void InitAdapter()
        {
            DependencyService.Get<IBluetoothAdapter>().InitAdapter();
        }
        public virtual void DeinitAdapter()
        {
            DependencyService.Get<IBluetoothAdapter>().DeinitAdapter();
        }
        public virtual void ConnectToDevice(IBluetoothDevice device)
        {
            DependencyService.Get<IBluetoothAdapter>().ConnectToDevice(device);
        }
        public virtual void DisconnectDevice(IBluetoothDevice device)
        {
            DependencyService.Get<IBluetoothAdapter>().DisconnectDevice(device);
        }
        /// <summary>
        /// This overload takes no device; its bool result comes straight from the platform
        /// implementation.
        /// </summary>
        public virtual bool DisconnectDevice()
        {
            return DependencyService.Get<IBluetoothAdapter>().DisconnectDevice();
        }
        public virtual void StartReset(byte[] byteArray, BluetoothDevice device)
        {
            DependencyService.Get<IBluetoothAdapter>().StartReset(byteArray, device);
        }
        public virtual void InitBLE()
        {
            DependencyService.Get<IBluetoothAdapter>().InitBLE();
        }

        public virtual void RestartAdapter()
        {
            DependencyService.Get<IBluetoothAdapter>().RestartAdapter();
        }
    }
}
