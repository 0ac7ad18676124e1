/*
 * Android side of the shared Bluetooth adapter, plus the handler that turns mesh service messages
 * into calls on the shared model. The adapter registers itself on MainActivity as
 * m_bluetoothAdapterPriravex, and MeshHandler later raises connection events through that field,
 * so InitAdapter or RestartAdapter must run before connection messages arrive. Connection, reset
 * and BLE setup calls are passed straight to MainActivity.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Bluetooth;
using Android.Content;
using Android.Support.V4.Widget;
using Android.Widget;
using Priravex.BusinessLibrary.Bluetooth;
using Priravex.BusinessLibrary.Bluetooth.Events;
using Priravex.Droid;
using Java.Util;
using Xamarin.Forms;
using static Android.Bluetooth.BluetoothAdapter;
using Com.Csr.Mesh;
using Android.OS;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(Xamarin_TP.Droid.Bluetooth.BluetoothAdapterDroid))]

namespace Xamarin_TP.Droid.Bluetooth
{
  public class BluetoothAdapterDroid : Priravex.BusinessLibrary.Bluetooth.BluetoothAdapter
{
    private Context m_context = null;
    private MainActivity m_activity = null;
    private Android.Bluetooth.BluetoothAdapter m_droidBluetoothAdapter = null;
    private Dictionary<string, string> m_discoveredDevices;

    public BluetoothAdapterDroid()
    {
      _listDevices = new List<IBluetoothDevice> ();
      // Forms.Context must be the MainActivity, which holds the mesh service and scan logic this
      // class relies on.
      m_context = Forms.Context;
      m_activity = (MainActivity)m_context;
    }

    public override void InitAdapter()
    {
      m_droidBluetoothAdapter = Android.Bluetooth.BluetoothAdapter.DefaultAdapter;
      m_activity.m_bluetoothAdapterPriravex = this;

      if (m_droidBluetoothAdapter != null)
      {
        // Enabling is only requested through the system dialog, and the scan starts right away
        // without waiting for the user's answer.
        if (!m_droidBluetoothAdapter.IsEnabled)
        {
          var intent = new Intent(Android.Bluetooth.BluetoothAdapter.ActionRequestEnable);
          m_context.StartActivity(intent);
        }
  
        m_activity.StartScanBLE ();
      }
    }

    public override void DeinitAdapter()
    {
    }


    /// <summary>
    /// Turns Bluetooth off and on again, waiting 5 seconds after each step, and starts scanning
    /// only if the adapter reports enabled about 10 seconds in. Because it is async void, control
    /// returns to the caller at the first await, and any exception is caught and dropped.
    /// </summary>
    public override async void RestartAdapter()
    {
      try
      {
        m_droidBluetoothAdapter = Android.Bluetooth.BluetoothAdapter.DefaultAdapter;
        m_activity.m_bluetoothAdapterPriravex = this;

        if (m_droidBluetoothAdapter != null)
        {
          if (m_droidBluetoothAdapter.IsEnabled)
          {
            m_droidBluetoothAdapter.Disable();
          }
          await Task.Delay(5000);
          if (!m_droidBluetoothAdapter.IsEnabled)
          {
            m_droidBluetoothAdapter.Enable();
          }

           await Task.Delay(5000);
           if (m_droidBluetoothAdapter.IsEnabled)
            {
                m_activity.StartScanBLE();
            }
        }
      }
      catch (Exception)
      {
      }
    }

    public override void ConnectToDevice(IBluetoothDevice device)
    {
      m_activity.ConnectToDevice (device);
    }

    public override bool DisconnectDevice ()
    {
      return m_activity.DisconnectDevice ();
    }

    public override void StartReset(byte[] byteArray, Priravex.BusinessLibrary.Bluetooth.BluetoothDevice device)
    {
      m_activity.StartReset(byteArray,device); 
    }
    public override void InitBLE()
    {
      m_activity.InitBLE();
    }
  }

  public class MeshHandler : Handler
  {
    MainActivity m_Activity;
    Mutex m_handlerMutex = new Mutex();

    public MeshHandler(MainActivity activity)
    {
      m_Activity = activity;
    }

    /// <summary>
    /// Dispatches on msg.What. The Bundle keys read below must match the keys the mesh service puts
    /// in each message, and unknown codes are ignored.
    /// </summary>
    public override void HandleMessage(Message msg)
    {
      var what = msg.What;

      switch (what)
      {
        case 1:
          {
            // Code 1 runs under m_handlerMutex. OnConnected is called only when m_connected is
            // false, while the device event and the discovery filter are applied every time.
            m_handlerMutex.WaitOne ();
            if (!m_Activity.m_connected)
            {
              m_Activity.OnConnected ();
            }                       


            var device = m_Activity.GetBluetoothDevicesConnected();
            var priravexDevice = new Priravex.BusinessLibrary.Bluetooth.BluetoothDevice();
            priravexDevice.Name = device.Name;
            priravexDevice.NativeDevice = device;
            m_Activity.m_bluetoothAdapterPriravex.RaiseAddConnectedDevice ( 
              new DeviceConnectionEventArgs(priravexDevice) );

            m_Activity.m_meshService.SetDeviceDiscoveryFilterEnabled (true);

            m_handlerMutex.ReleaseMutex ();
            break;
          }
        // Code 2 reports a disconnect with no device attached to the event args.
        case 2:
          {            
            m_Activity.m_bluetoothAdapterPriravex.RaiseAddDisconnectedDevice ( 
              new DeviceConnectionEventArgs(null) );            
            break;
          }
          case 101:
          {
            ParcelUuid uuid = (ParcelUuid)msg.Data.GetParcelable("UUID");
            int uuidHash = msg.Data.GetInt("UUIDHASH31");
            int rssi = msg.Data.GetInt("RSSI");
            // This message carries no TTL, so 0 is passed.
            Priravex.Droid.Mesh.MeshModelApiDroid.GetInstance ().DiscoveredDevice (uuid.ToString(), uuidHash, rssi, 0);
            break;
          }
        case 100:
          {
            byte[] appearance = msg.Data.GetByteArray ("APPEARANCE");
            string shortName = msg.Data.GetString("SHORTNAME");
            int uuidHash = msg.Data.GetInt ("UUIDHASH31");

            Priravex.Droid.Mesh.MeshModelApiDroid.GetInstance ().NewAppearence (
              uuidHash, 
              appearance, 
              shortName);            
            break;
          }
        case 102:
          {
            int deviceId = msg.Data.GetInt ("DEVICEID");
            // A device id of 0 or below is dropped without raising an event.
            if (deviceId > 0)
            {
              int deviceHash = msg.Data.GetInt ("UUIDHASH31");

              Priravex.Droid.Mesh.MeshModelApiDroid.GetInstance ().AssociatedDevice (
                deviceId, 
                deviceHash);
            }

            break;
          } 
        case 217:
          {
            int progress = msg.Data.GetInt ("PROGRESSINFO");
            int uuidHash = msg.Data.GetInt ("UUIDHASH31");
            // PROGRESSINFO is passed as steps completed out of a fixed 100, so a progress of 40
            // reads as 40 of 100.
            Priravex.Droid.Mesh.MeshModelApiDroid.GetInstance ().UpdateAssociatingDevice (
              uuidHash, 
              progress,
              100);
            break;
          }
        default:
          break;
      }
    }
  }
}
