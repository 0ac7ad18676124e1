// Stand-in for Android.Bluetooth: the adapter whose LE scans hear the advertisers in range, devices and GATT.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Java.Util;

namespace Android.Bluetooth
{
    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";

        // The radio: each advertiser in range gives its device, signal and scan record, or null while silent.
        // Lock the list to change it. Every running LE scan hears each advert about once a second.
        public static readonly List<Func<(BluetoothDevice Device, int Rssi, byte[] ScanRecord)?>> Advertisers = new List<Func<(BluetoothDevice, int, byte[])?>>();
        readonly List<ILeScanCallback> scans = new List<ILeScanCallback>();
        bool hearing;

        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        public bool IsEnabled { get; private set; } = true;

        /// <summary>
        /// Takes effect at once here; on Android Enable only starts turning the radio on, and
        /// IsEnabled stays false until that finishes.
        /// </summary>
        public bool Enable() => IsEnabled = true;

        public bool Disable()
        {
            lock (scans)
            {
                scans.Clear();
                IsEnabled = false;
            }
            return true;
        }

        public bool StartLeScan(ILeScanCallback callback)
        {
            lock (scans)
            {
                if (!IsEnabled)
                    return false;
                if (!scans.Contains(callback))
                    scans.Add(callback);
                if (!hearing)
                    Looper.MainLooper.Post(Hear, 1000);
                hearing = true;
            }
            return true;
        }

        public void StopLeScan(ILeScanCallback callback)
        {
            lock (scans)
                scans.Remove(callback);
        }

        void Hear()
        {
            ILeScanCallback[] listeners;
            lock (scans)
            {
                listeners = scans.ToArray();
                hearing = listeners.Length > 0;
                if (hearing)
                    Looper.MainLooper.Post(Hear, 1000);
            }
            Func<(BluetoothDevice Device, int Rssi, byte[] ScanRecord)?>[] advertisers;
            lock (Advertisers)
                advertisers = Advertisers.ToArray();
            foreach (var advert in advertisers.Select(a => a()).Where(a => a != null).Select(a => a.Value))
                foreach (var listener in listeners)
                    listener.OnLeScan(advert.Device, advert.Rssi, advert.ScanRecord);
        }

        public interface ILeScanCallback
        {
            void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord);
        }
    }

    public enum BluetoothDeviceType
    {
        Unknown,
        Classic,
        Le,
        Dual
    }

    public enum GattStatus
    {
        Success = 0
    }

    public enum ProfileState
    {
        Disconnected = 0,
        Connected = 2
    }

    public sealed class BluetoothDevice : Java.Lang.Object
    {
        public BluetoothDevice(string address, string name)
        {
            Address = address;
            Name = name;
        }

        public string Address { get; }
        public string Name { get; }
        /// <summary>
        /// Always Le here; on Android the type comes from the device and can be Classic, Dual or
        /// Unknown.
        /// </summary>
        public BluetoothDeviceType Type => BluetoothDeviceType.Le;

        /// <summary>
        /// The stub reports a connected link on the next loop pass whatever the device; on Android
        /// the connection can fail or time out.
        /// </summary>
        public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback)
        {
            var gatt = new BluetoothGatt(callback);
            gatt.Post(() => callback.OnConnectionStateChange(gatt, GattStatus.Success, ProfileState.Connected));
            return gatt;
        }
    }

    // A GATT link to a device; the devices here offer no GATT services.
    public sealed class BluetoothGatt : Java.Lang.Object
    {
        readonly BluetoothGattCallback callback;
        bool closed;

        internal BluetoothGatt(BluetoothGattCallback callback)
        {
            this.callback = callback;
        }

        /// <summary>
        /// Stays empty here, so discovery finds nothing, whereas Android fills it once services are
        /// discovered.
        /// </summary>
        public IList<BluetoothGattService> Services { get; } = new List<BluetoothGattService>();

        internal void Post(Action action) => Looper.MainLooper.Post(() =>
        {
            if (!closed)
                action();
        });

        public bool DiscoverServices()
        {
            Post(() => callback.OnServicesDiscovered(this, GattStatus.Success));
            return true;
        }

        public bool WriteCharacteristic(BluetoothGattCharacteristic characteristic)
        {
            Post(() => callback.OnCharacteristicWrite(this, characteristic, GattStatus.Success));
            return true;
        }

        public bool BeginReliableWrite() => true;

        /// <summary>
        /// Does nothing and raises no callback here; Android answers it with
        /// OnReliableWriteCompleted.
        /// </summary>
        public bool ExecuteReliableWrite() => true;

        public void Disconnect() => Post(() => callback.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Disconnected));

        public void Close() => closed = true;
    }

    public sealed class BluetoothGattService : Java.Lang.Object
    {
        public UUID Uuid { get; }
        public IList<BluetoothGattCharacteristic> Characteristics { get; } = new List<BluetoothGattCharacteristic>();
    }

    public sealed class BluetoothGattCharacteristic : Java.Lang.Object
    {
        byte[] value;

        public UUID Uuid { get; }

        public bool SetValue(byte[] value)
        {
            this.value = value;
            return true;
        }

        public byte[] GetValue() => value;
    }

    public abstract class BluetoothGattCallback : Java.Lang.Object
    {
        public virtual void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState) { }

        public virtual void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status) { }

        public virtual void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status) { }

        public virtual void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status) { }

        public virtual void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic) { }
    }
}
