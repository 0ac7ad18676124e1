 /*
  * Device object that wraps an Android BluetoothDevice for the shared Bluetooth model. Name,
  * NativeDevice and MacAddress come from the wrapped peripheral, and Rssi is fixed.
  */
 using System;
using Android.Bluetooth;
using Priravex.BusinessLibrary.Bluetooth;
using System.Collections.Generic;
using Priravex.Droid;
using Android.Content;
using Xamarin_TP.Droid.Bluetooth;
using static Android.Bluetooth.BluetoothAdapter;
using Java.Util;
using Android.OS;
using Java.Lang;
using Priravex.BusinessLibrary.Bluetooth.Events;

namespace Priravex.iOS.Bluetooth
{
  public class BluetoothDeviceDroid : Priravex.BusinessLibrary.Bluetooth.BluetoothDevice, IDisposable
  {
    private Android.Bluetooth.BluetoothDevice _peripheral;
    public event EventHandler<ServiceDiscoveredEventArgs> ServiceDiscovered = delegate {};

    public BluetoothDeviceDroid (Guid id, string name, int rssi, DeviceState state) :base (id, name, rssi, state)
    {
    }

    /// <summary>
    /// Only this constructor sets _peripheral; a device built with the other constructor has none,
    /// and Name gives the name it was built with.
    /// </summary>
    public BluetoothDeviceDroid(Android.Bluetooth.BluetoothDevice peripheral)
    {
      _peripheral = peripheral;
      // Reading Address here needs a non-null peripheral.
      MacAddress = _peripheral.Address;         
    }

    public override Guid Id
    {
      get 
      {       
        return _id;
      }
    }

    public override string Name 
    {
      get 
      {
        // Prefers the live Android name. With no peripheral, or one whose Name is null, the stored
        // _name is returned.
        return _peripheral?.Name ?? _name;
      }
    }

    public override int Rssi 
    {
      get 
      {
        // Always 0, whatever rssi the first constructor was given.
        return 0;
      }
    }

    public override object NativeDevice
    {
      get
      {
        return _peripheral;
      }
    }

    public override IList<IBluetoothService> Services 
    {
      get
      {        
        return _services;
      }
    }

    public byte[] ScanRecord
    {
      get
      {
        return _scanRecord;
      }
    }

    public void DiscoverServices()
    {        
    }

    public void Disconnect()
    {
      // Disposes the managed wrapper of the Android device. On an object built with the first
      // constructor, _peripheral is null and this throws NullReferenceException.
      _peripheral.Dispose();
    }

    public void Dispose()
    {

    }
  }
}
