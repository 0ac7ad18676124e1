/*
 * Hosts the Xamarin.Forms app on Android and drives Bluetooth LE discovery, mesh bridge connection
 * and a one-off GATT write. InitBLE binds MeshService asynchronously and, once location permission
 * is granted, starts a raw LE scan whose results reach OnLeScan. Both OnLeScan and ScanBleCallBack
 * filter adverts by two scan-record bytes and a name prefix, append unseen devices to the shared
 * adapter's ListDevices and raise a discovery event. StartScanBLE and the timeout runnables then
 * pick a bridge from that list and call Connect, rotating through the list every 30 seconds until
 * OnConnected cancels the timeout. StartReset opens a separate GATT connection, waits on a flag
 * set by BluetoothGattCallbackDroid, writes bytes and then restarts the mesh scan.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Bluetooth;
using Com.Csr.Mesh;
using Com.Renlara.Meshlibrary;
using Android.Support.V7.App;
using Xamarin_TP.Droid.Bluetooth;
using System.Collections.Generic;
using Priravex.Permissions;
using Priravex.Droid.Permissions;
using System.Threading.Tasks;
using Java.Lang;
using Java.Util;

namespace Priravex.Droid
{
    /// <summary>
    /// The activity handles screen size and orientation changes itself instead of being recreated,
    /// so the Bluetooth fields below survive rotation; OnCreate also locks it to portrait.
    /// </summary>
    [Activity(Label = "Priravex", Icon = "@drawable/icon", Theme = "@style/MainTheme", MainLauncher = false, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity, BluetoothAdapter.ILeScanCallback
    {
        /// <summary>
        /// Set by the constructor, so it refers to the most recently constructed instance.
        /// </summary>
        public static Activity Activity;
        public Priravex.BusinessLibrary.Devices.DeviceManager m_deviceManager = Priravex.BusinessLibrary.Devices.DeviceManager.GetInstance();
        /// <summary>
        /// Cross-platform adapter whose ListDevices is the shared, ordered list of accepted
        /// devices; it is filled by both scan callbacks and indexed by m_bridgeCounter.
        /// </summary>
        public Priravex.BusinessLibrary.Bluetooth.BluetoothAdapter m_bluetoothAdapterPriravex = new BluetoothAdapterDroid();
        private BluetoothAdapter m_droidBluetoothAdapter;
        public BluetoothDevice m_bridge;
        /// <summary>
        /// Index into ListDevices of the current bridge candidate; RunnableCsrConnectTimeout
        /// advances it and wraps it to 0 past the end of the list.
        /// </summary>
        private int m_bridgeCounter = 0;
        private ServiceConnection m_serviceConnection;
        private RunnableCsrConnectTimeout m_csrConnectTimeOut;
        /// <summary>
        /// Delay of 30 seconds before RunnableCsrConnectTimeout gives up on the current bridge and
        /// tries the next listed device.
        /// </summary>
        private int CONNECT_WAIT_TIME_MS = 30000;

        private ScanBleCallBack m_scanBleCallBack;
        private BluetoothGattCallbackDroid m_gattCallback;

        /// <summary>
        /// Together with the next three fields: an advert is accepted only when scanRecord[5]
        /// equals 0xf1 and scanRecord[6] equals 0xfe.
        /// </summary>
        private static int INDEX_UUID_1 = 5;
        private static int INDEX_UUID_2 = 6;
        private static byte UUID_1 = (byte)0xf1;
        private static byte UUID_2 = (byte)0xfe;

        /// <summary>
        /// Serializes StartScanBLE; a Mutex must be released on the thread that acquired it, which
        /// StartScanBLE does because it releases after its own catch.
        /// </summary>
        private System.Threading.Mutex _bleMutex = new System.Threading.Mutex();

        private BluetoothGatt m_gattDevice;
        /// <summary>
        /// Holds the scan-timeout action currently posted on m_meshHandler, so that
        /// scanBleDevicesTimeout can remove it before it is replaced.
        /// </summary>
        private Action m_actionTimeOut;

        public RenlaraMesh m_renlaraMeshService;
        public MeshHandler m_meshHandler;
        private StatusHandler m_statusHandler;
        public MeshService m_meshService;

        //Scan time, in milliseconds
        private int DEVICE_SCAN_TIMEOUT = 5000;

        private string m_network;
        /// <summary>
        /// Set by OnConnected and read by RunnableCsrConnectTimeout to stop rotating bridges;
        /// nothing in this file sets it back to false.
        /// </summary>
        public bool m_connected = false;

        private int m_deviceId;

        /// <summary>
        /// Modified by ServiceConnection
        /// </summary>
        private bool m_isMeshBindDone = false;

        /// <summary>
        /// Both flags are written from GATT callbacks; StartReset polls _isServicesDiscovered and
        /// clears it after each wait.
        /// </summary>
        private bool _isServicesDiscovered = false;
        private bool _isDisconnected = false;

        public MainActivity()
        {
            // Publishes this instance through the static Activity field.
            Activity = this;
        }

        /// <summary>
        /// Network Property
        /// </summary>
        public string Network
        {
            get { return m_network; }
            set { m_network = value; }
        }

        /// <summary>
        /// Get connected Bluetooth Device
        /// </summary>
        public BluetoothDevice GetBluetoothDevicesConnected()
        {
            // Returns the native device at m_bridgeCounter, so it assumes ListDevices holds at
            // least m_bridgeCounter + 1 entries.
            return (BluetoothDevice)m_bluetoothAdapterPriravex.ListDevices[m_bridgeCounter].NativeDevice;
        }

        /// <summary>
        /// On Create Activity
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            // Both layout resources are assigned before base.OnCreate, because
            // FormsAppCompatActivity reads them while setting up its toolbar and tabs.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            // Keeps the screen on for as long as this window is visible.
            this.Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);

            // Must run before LoadApplication; it also makes Forms.Context this activity, which
            // InitBLE's task and BluetoothGattCallbackDroid cast back to MainActivity.
            global::Xamarin.Forms.Forms.Init(this, bundle);

            //Config statement
            if (PCLAppConfig.ConfigurationManager.AppSettings == null)
            {
                // Configuration is initialised only when AppSettings is still null, so a later
                // OnCreate reuses the settings already loaded.
                PCLAppConfig.ConfigurationManager.Initialise(PCLAppConfig.FileSystemStream.PortableStream.Current);
            }
            LoadApplication(new App());

            // Registering the lifecycle callbacks lets the lambda below resolve the current top
            // activity each time a dialog is shown, not just once at startup.
            Acr.Support.Android.ActivityLifecycleCallbacks.Register(this.Application);
            Acr.UserDialogs.UserDialogs.Instance = new CustomDialogs.CustomUserDialog(() => Acr.Support.Android.ActivityLifecycleCallbacks.CurrentTopActivity);

            //lock current orientation of application
            RequestedOrientation = ScreenOrientation.Portrait; //Lock to Portrait
        }
        /// <summary>
        /// Init BLE components
        /// </summary>
        public void InitBLE()
        {
            // Initialises the ZXing forms platform, which barcode scanning pages need.
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            //Bluetooth code goes here

            //Get Adapter
            m_droidBluetoothAdapter = BluetoothAdapter.DefaultAdapter;

            //Handle for Timing
            m_meshHandler = new MeshHandler(this);

            //Handle for status
            m_statusHandler = new StatusHandler(this);

            //Runnable for Timing Connect
            m_csrConnectTimeOut = new RunnableCsrConnectTimeout(this);

            //Service Connection
            Intent intent = new Intent(this, typeof(MeshService));
            // The connection receives this activity so that OnServiceConnected can fill
            // m_meshService; binding is asynchronous, so m_meshService stays null until that
            // callback runs, while AutoCreate starts the service if it is not running.
            m_serviceConnection = new ServiceConnection(this);
            // Common use - use it always like this is ok
            BindService(intent, m_serviceConnection, Bind.AutoCreate);

            //Scan Callback
            m_scanBleCallBack = new ScanBleCallBack(this);

            // The permission prompt is awaited off the UI thread; if permission is granted, the
            // raw LE scan starts with the activity as callback, otherwise the activity is
            // finished.
            Task.Run(async () =>
            {
                var context = Xamarin.Forms.Forms.Context;
                var _activity = (MainActivity)context;
                if (await RequestLocationPermissionIfNeeded())
                {
                    m_droidBluetoothAdapter.StartLeScan(_activity);
                }
                else
                {
                    _activity.Finish();
                }
            });
        }

        /// <summary>
        /// Checks the location permission and requests it only if it is not already granted; the
        /// request result replaces the status only when the returned dictionary contains the
        /// Location key. The method returns true only when the final status is Granted.
        /// </summary>
        private async Task<bool> RequestLocationPermissionIfNeeded()
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Priravex.Permissions.Permission.Location);
            if (status != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Priravex.Permissions.Permission.Location);
                if (results.ContainsKey(Priravex.Permissions.Permission.Location))
                    status = results[Priravex.Permissions.Permission.Location];
            }
            if (status != PermissionStatus.Granted) //theoretically should never execute but being paranoid
            {
                return false;
            }

            return true;
        }

        //Prevent the return button on the action bar
        public override void OnBackPressed()
        {
            // Prevent the default back button navigation
        }

        /// <summary>
        /// Forwards the system result both to ZXing and to the permissions implementation, so the
        /// request awaited in RequestLocationPermissionIfNeeded can see the user's answer.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            (CrossPermissions.Current as PermissionsImplementation).OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        /// <summary>
        /// Handle releasing resources
        /// </summary>
        public void Dispose()
        {
            // Stops the continuous scan and detaches the handler, then passes a null token to
            // RemoveCallbacksAndMessages to drop every pending timeout and message before
            // unbinding. It assumes InitBLE ran and the service is connected.
            m_meshService.SetContinuousLeScanEnabled(false);
            m_meshService.SetHandler(null);
            m_meshHandler.RemoveCallbacksAndMessages(null);
            UnbindService(m_serviceConnection);
        }
        /// <summary>
        /// If Mesh services found, connect
        /// </summary>
        private void scanBleDevicesTimeout()
        {
            // Posted by StartScanBLE when no device was listed yet. It removes itself and stops
            // the raw scan, then either connects to the first listed device or re-posts itself
            // after 10 seconds and scans again. Example: an empty list at 15 seconds leads to a
            // retry at 25 seconds, then at 35 seconds, and so on until a device appears.
            m_meshHandler.RemoveCallbacks(m_actionTimeOut);
            m_droidBluetoothAdapter.StopLeScan(this);

            //Get First device
            if (m_bluetoothAdapterPriravex.ListDevices.Count > 0)
            {
                m_bridge = (BluetoothDevice)m_bluetoothAdapterPriravex.ListDevices[0].NativeDevice;
                Connect();
            }
            else //Relancement du scan
            {
                m_actionTimeOut = new Action(scanBleDevicesTimeout);
                m_meshHandler.PostDelayed(m_actionTimeOut, 10000);
                m_droidBluetoothAdapter.StartLeScan(this);
            }
        }
        /// <summary>
        /// Add Device to List of Device
        /// </summary>
        public void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord)
        {
            // Adverts without a device or a name are ignored before the scan record is indexed.
            if (device == null || device.Name == null)
                return;

            //Scan du Device Bluetooth
            if (device.Type == BluetoothDeviceType.Le && scanRecord[INDEX_UUID_1] == UUID_1 && scanRecord[INDEX_UUID_2] == UUID_2)
            {
                //Check if device really exists
                if (!string.IsNullOrEmpty(device.Name) && device.Name.Length > 9 && device.Name.Length > 0)
                {
                    // Reached only for names of 10 or more characters; the first 7 characters,
                    // upper-cased, must be BLA-LED. Example: "bla-led-01" passes, while
                    // "LED-BLA-01" returns here.
                    if (device.Name.Length >= 7 && !device.Name.Substring(0, 7).ToUpper().Contains("BLA-LED"))
                    {
                        return;
                    }

                    //Avoid useless device
                    if (m_bluetoothAdapterPriravex.ListDevices.FirstOrDefault(d => d.MacAddress == device.Address) == null)
                    {
                        //Add in List of BluetoothDeviceList
                        Priravex.iOS.Bluetooth.BluetoothDeviceDroid bluetoothDevice = new Priravex.iOS.Bluetooth.BluetoothDeviceDroid(device);
                        // A device is added only when its MAC address is not already listed, so
                        // repeated adverts neither duplicate entries nor raise a second discovery
                        // event.
                        m_bluetoothAdapterPriravex.ListDevices.Add(bluetoothDevice);

                        //Send an event
                        m_bluetoothAdapterPriravex.RaiseAddDiscoveredDevice(new BusinessLibrary.Bluetooth.Events.DeviceDiscoveredEventArgs(bluetoothDevice));
                    }
                }
            }
        }

        /// <summary>
        /// Start Scan for BLE Devices
        /// </summary>
        public bool StartScanBLE()
        {
            // The whole body runs under _bleMutex, so concurrent callers cannot both pick a bridge
            // and post timeouts at the same moment.
            _bleMutex.WaitOne();
            bool isConnected = false;
            try
            {
                // The result is true whenever the network is not the empty string and no exception
                // occurred, which means a connection attempt or a delayed retry was scheduled, not
                // that a connection exists.
                if (m_network != string.Empty)
                {
                    if (m_bluetoothAdapterPriravex.ListDevices.Count > 0)
                    {
                        m_bridge = (BluetoothDevice)m_bluetoothAdapterPriravex.ListDevices[0].NativeDevice;
                        Connect();
                    }
                    else
                    {
                        // With no device listed yet, scanBleDevicesTimeout runs after 15 seconds
                        // and relies on the raw scan started in InitBLE to have filled the list.
                        m_actionTimeOut = new Action(scanBleDevicesTimeout);
                        m_meshHandler.PostDelayed(m_actionTimeOut, 15000);
                    }
                    isConnected = true;
                }
            }
            catch(System.Exception exception)
            {
            }
            // Reached after the catch swallows any exception, so the mutex is released on every
            // path.
            _bleMutex.ReleaseMutex();
            return isConnected;
        }

        /// <summary>
        /// Connected to a device
        /// </summary>
        public void OnConnected()
        {
            // Cancels every pending post of the connect timeout, so no further bridge rotation
            // happens after a connection is reported.
            m_meshHandler.RemoveCallbacks(m_csrConnectTimeOut);
            m_connected = true;
        }
        /// <summary>
        /// Need to connect on bluetooth Device ?
        /// </summary>
        private void Connect()
        {
            // The timeout is posted before the mesh service is configured; if no connection is
            // reported within CONNECT_WAIT_TIME_MS, RunnableCsrConnectTimeout moves on to the next
            // listed device and calls Connect again.
            m_meshHandler.PostDelayed(m_csrConnectTimeOut, CONNECT_WAIT_TIME_MS);

            //Set TTL
            m_meshService.TTL = 255;

            m_meshService.SetDeviceDiscoveryFilterEnabled(true);
            
            m_meshService.SetMeshListeningMode(true, true);

            // The handler must be set before AutoConnect so mesh events raised during the
            // connection reach RenlaraMesh.
            m_meshService.SetHandler(RenlaraMesh.MRenlaraMeshHandler);
            
            // During mesh operation, scan results go to ScanBleCallBack, which passes every advert
            // to the mesh service and still adds matching devices to ListDevices.
            m_meshService.SetLeScanCallback(m_scanBleCallBack);

            //Set Network
            m_meshService.SetNetworkPassPhrase(m_network);

            //Connect if device found
            m_meshService.AutoConnect(1, DEVICE_SCAN_TIMEOUT, 0, 2);
        }

        /// <summary>
        /// Records the given device as the bridge and runs Connect, but only once the mesh service
        /// is bound; Java exceptions are ignored.
        /// </summary>
        public void ConnectToDevice(BusinessLibrary.Bluetooth.IBluetoothDevice device)
        {
            try
            {
                if (m_meshService != null)
                {
                    m_bridge = (BluetoothDevice)device.NativeDevice;
                    Connect();
                }
            }
            catch (Java.Lang.Exception exception)
            {
            }
        }

        /// <summary>
        /// Disconnect a device
        /// </summary>
        public bool DisconnectDevice(BluetoothDevice device)
        {
            // The result is false only when DisconnectBridge throws a Java exception; it is also
            // true when the service is not bound and nothing was done.
            bool isDisonnected = true;
            try
            {
                if (m_meshService != null)
                {
                    m_meshService.DisconnectBridge(device.Address);
                }
            }
            catch (Java.Lang.Exception exception)
            {
                isDisonnected = false;
            }

            return isDisonnected;
        }

        /// <summary>
        /// Disconnect to all devices
        /// </summary>
        public bool DisconnectDevice()
        {
            // Same contract as the overload above, but it disconnects the bridge stored in
            // m_bridge.
            bool isDisonnected = true;
            try
            {
                if (m_meshService != null)
                {
                    m_meshService.DisconnectBridge(m_bridge.Address);
                }
            } 
            catch(Java.Lang.Exception exception)
            {
                isDisonnected = false;
            }

            return isDisonnected;
        }

        /// <summary>
        /// Start Reset Function
        /// </summary>
        public async void StartReset(byte[] byteArray, Priravex.BusinessLibrary.Bluetooth.BluetoothDevice device)
        {
            // For a super admin, it opens a fresh GATT connection with a new callback; otherwise
            // it reuses any earlier m_gattDevice. It then waits for service discovery, writes
            // byteArray to the matching characteristic and finally reconnects the mesh.
            BluetoothGattService selectedService = null;
            BluetoothGattCharacteristic selectedCharacteristic = null;

            try
            {
                //if super admin and apply update from BT address, regsister callback and await
                if (Priravex.Tools.SessionType.IsSuperAdmin)
                {
                    m_gattCallback = new BluetoothGattCallbackDroid();

                    BluetoothDevice droidDevice = (BluetoothDevice)device.NativeDevice;
                    m_gattDevice = droidDevice.ConnectGatt(this, false, m_gattCallback);
                }

                int timeCount = 0;
                // Polls the discovery flag up to 100 times at 100 ms intervals, which is about 10
                // seconds, and continues even if discovery never happened.
                while(!_isServicesDiscovered && timeCount < 100)
                {
                    await Task.Delay(100);
                    timeCount ++;
                }
                // Cleared so the next StartReset call waits for its own discovery.
                _isServicesDiscovered = false;

                //To get service of your table
                var services = m_gattDevice.Services;
                // Example: a 128-bit UUID string such as 0000fef2-0000-1000-8000-00805f9b34fb
                // gives "FEF2" from characters 4 to 7; if several services match, the last one
                // wins.
                foreach (var service in services)
                {
                    if (service.Uuid.ToString().ToUpper().Substring(4, 4) == "FEF2")
                    {
                        selectedService = service;
                    }
                }
                //To get characteristic
                var characteristics = selectedService.Characteristics;
                // If no service matched, selectedService is null here and the
                // NullReferenceException handler below runs.
                foreach (var characteristic in characteristics)
                {
                    if (characteristic.Uuid.ToString().ToUpper().Substring(4, 4) == "FFF1")
                    {
                        selectedCharacteristic = characteristic;
                        // For each matching characteristic, the value is set and written, a
                        // reliable write is begun, and it is executed two seconds later.
                        selectedCharacteristic.SetValue(byteArray);
                        m_gattDevice.WriteCharacteristic(selectedCharacteristic);
                        m_gattDevice.BeginReliableWrite();
                        await Task.Delay(2000);
                        m_gattDevice.ExecuteReliableWrite();
                    }
                }

            }
            catch(NullReferenceException nullReferenceException)
            {
                // Recovery for a missing GATT connection, service or characteristic: the adapter
                // is turned off, then back on after 5 seconds, and raw scanning restarts.
                m_droidBluetoothAdapter.Disable();
                await Task.Delay(5000);
                m_droidBluetoothAdapter.Enable();
                m_droidBluetoothAdapter.StartLeScan(this);

                System.Console.WriteLine("{0} exception caught.", nullReferenceException);
            }

            // Runs on both paths: after a pause it drops the GATT link if one exists and calls
            // StartScanBLE to pick and connect a mesh bridge again.
            await Task.Delay(2000);
            m_gattDevice?.Disconnect();
            StartScanBLE();
            await Task.Delay(2000);
            selectedCharacteristic = null;
        }

        public void StopScan()
        {
            try
            {
                // Disconnects and closes the GATT connection opened by StartReset; when none was
                // opened, the NullReferenceException is ignored and the raw scan is still stopped.
                m_gattDevice.Disconnect();
                m_gattDevice.Close();
            }
            catch (NullReferenceException nullReferenceException){}
            m_droidBluetoothAdapter.StopLeScan(this);
        }
        /// <summary>
        /// Java runnable posted on m_meshHandler by Connect; each run either stops because a
        /// connection exists or connects to the next device, which posts the runnable again.
        /// </summary>
        private class RunnableCsrConnectTimeout : Java.Lang.Object, Java.Lang.IRunnable
        {
            private MainActivity m_activity;
            public RunnableCsrConnectTimeout(MainActivity activity)
            {
                this.m_activity = activity;
            }

            public void Run()
            {
                // Removes any duplicate posts of this runnable before deciding whether a retry is
                // needed.
                this.m_activity.m_meshHandler.RemoveCallbacks(this.m_activity.m_csrConnectTimeOut);
                if (m_activity.m_connected)
                {
                    return;
                }
                // Example with 3 listed devices: a counter of 2 becomes 3, and since 3 <= 3 it
                // wraps to 0, so the first device is tried again.
                this.m_activity.m_bridgeCounter++;

                //Avoid Out of Array exception
                if (this.m_activity.m_bluetoothAdapterPriravex.ListDevices.Count <= m_activity.m_bridgeCounter)
                {
                    this.m_activity.m_bridgeCounter = 0;
                }

                this.m_activity.m_bridge = (BluetoothDevice)this.m_activity.m_bluetoothAdapterPriravex.ListDevices[m_activity.m_bridgeCounter].NativeDevice;
                this.m_activity.Connect();

            }

        }

        /// <summary>
        /// Receives the bind and unbind callbacks for the MeshService bound in InitBLE.
        /// </summary>
        public class ServiceConnection : Java.Lang.Object, IServiceConnection
        {
            private MainActivity m_activity;


            public ServiceConnection(MainActivity activity)
            {
                m_activity = activity;
            }

            public void Dispose()
            {
                //Handle releasing resources
            }

            public void OnServiceConnected(ComponentName name, IBinder service)
            {
                try
                {
                    //Only perform this once
                    if (!m_activity.m_isMeshBindDone)
                    {
                        m_activity.m_isMeshBindDone = true;
                        // The binder is cast to MeshService.LocalBinder, which assumes the service
                        // runs in this process.
                        m_activity.m_meshService = ((MeshService.LocalBinder)service).Service;

                        if (m_activity.m_meshService != null)
                        {
                            // 32769 is passed to SetNextDeviceId before any mesh work starts.
                            m_activity.m_meshService.SetNextDeviceId(32769);

                            m_activity.m_renlaraMeshService = new RenlaraMesh();
                            // Installs the handlers created in InitBLE before BindService was
                            // called, so they exist by the time this callback runs.
                            m_activity.m_renlaraMeshService.InstallMeshHandler(m_activity.m_meshHandler);
                            m_activity.m_renlaraMeshService.InstallStatusHandler(m_activity.m_statusHandler);
                        }
                    }
                }
                catch(System.Exception exception)
                {
                    System.Console.WriteLine(exception);
                }
            }

            public void OnServiceDisconnected(ComponentName name)
            {
                // Clearing the reference makes ConnectToDevice and both DisconnectDevice overloads
                // skip the service.
                m_activity.m_meshService = null;
            }
        }

        /// <summary>
        /// Scan callback handed to the mesh service in Connect. Every advert is first passed to
        /// ProcessMeshAdvert, and then the same byte and name filter as the activity's OnLeScan is
        /// applied.
        /// </summary>
        private class ScanBleCallBack : Java.Lang.Object, BluetoothAdapter.ILeScanCallback
        {
            private MainActivity m_activity;

            public ScanBleCallBack(MainActivity activity)
            {
                m_activity = activity;
            }
            public void Dispose()
            {
                //Handle releasing resources
            }
            /// <summary>
            /// Add Device to List of Device
            /// </summary>
            public void OnLeScan(BluetoothDevice device, int rssi, byte[] scanRecord)
            {
                m_activity.m_meshService.ProcessMeshAdvert(device, scanRecord, rssi);
                //Scan du Device Bluetooth
                if (device.Type == BluetoothDeviceType.Le && scanRecord[INDEX_UUID_1] == UUID_1 && scanRecord[INDEX_UUID_2] == UUID_2)
                {
                    //Check if device really exists
                    if (!string.IsNullOrEmpty(device.Name) && device.Name.Length > 9 && device.Name.Length > 0)
                    {
                        if (device.Name.Length >= 7 && !device.Name.Substring(0, 7).ToUpper().Contains("BLA-LED"))
                        {
                            return;
                        }

                        //Avoid useless device
                        if (m_activity.m_bluetoothAdapterPriravex.ListDevices.FirstOrDefault(d => d.MacAddress == device.Address) == null)
                        {
                            //Add in List of BluetoothDeviceList
                            Priravex.iOS.Bluetooth.BluetoothDeviceDroid bluetoothDevice = new Priravex.iOS.Bluetooth.BluetoothDeviceDroid(device);
                            m_activity.m_bluetoothAdapterPriravex.ListDevices.Add(bluetoothDevice);

                            //Send an event
                            m_activity.m_bluetoothAdapterPriravex.RaiseAddDiscoveredDevice(new BusinessLibrary.Bluetooth.Events.DeviceDiscoveredEventArgs(bluetoothDevice));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the activity from Forms.Context when constructed. On connect, it starts service
        /// discovery; on disconnect, it sets _isDisconnected and closes the GATT.
        /// OnServicesDiscovered raises the flag that StartReset polls.
        /// </summary>
        private class BluetoothGattCallbackDroid : BluetoothGattCallback
        {
            private Context _context;
            private MainActivity _activity;

            public BluetoothGattCallbackDroid()
            {
                _context = Xamarin.Forms.Forms.Context;
                _activity = (MainActivity)_context;
            }

            public override void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState)
            {
                base.OnConnectionStateChange(gatt, status, newState);

                //if connected, discover services
                //otherwise, close connection and flag as "disconnected"
                if (newState == ProfileState.Connected)
                {
                    // Discovery has to finish before StartReset reads m_gattDevice.Services.
                    gatt.DiscoverServices();
                }
                else if (newState == ProfileState.Disconnected)
                {
                    _activity._isDisconnected = true;
                    // Closing on disconnect releases the GATT client, which StopScan may also
                    // close.
                    gatt.Close();
                }
            }

            /// <summary>
            /// The write, change and read callbacks below only defer to the base class.
            /// </summary>
            public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
            {
                base.OnCharacteristicWrite(gatt, characteristic, status);
            }

            public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
            {
                base.OnCharacteristicChanged(gatt, characteristic);
            }

            public override void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status)
            {
                base.OnServicesDiscovered(gatt, status);
                _activity._isServicesDiscovered = true;
            }


            public override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
            {
                base.OnCharacteristicRead(gatt, characteristic, status);
            }
        }
    }
}
