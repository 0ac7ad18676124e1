/*
 * Keeps the LED page's list of mesh lights in step with what the Bluetooth mesh reports. A
 * Bluetooth connection starts a background loop. Every 60 seconds it compares the lights heard in
 * that window (_discoveredDevicesTmp) with DiscoveredDevices, drops the ones that fell silent,
 * then empties the buffer; a disconnection clears everything. Discovery events add a
 * DeviceViewModel and request a status, the status reply sets the power state and requests the
 * current effect, and that reply sets a color or animation on the light and on its groups in
 * GroupManagerViewModel. ShowLoadingPopup waits for the link, then for lights, and can associate
 * appeared "BLA" devices one at a time through onAssociateDevice.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Acr.UserDialogs;
using Priravex.BusinessLibrary;
using Priravex.BusinessLibrary.Animation;
using Priravex.BusinessLibrary.Animation.Meta;
using Priravex.BusinessLibrary.Bluetooth;
using Priravex.BusinessLibrary.Bluetooth.Events;
using Priravex.BusinessLibrary.Devices;
using Priravex.BusinessLibrary.Mesh;
using Priravex.BusinessLibrary.Mesh.Events;
using Priravex.Localization;
using Priravex.Pages;
using Priravex.Tools;
using PCLStorage;
using Xamarin.Forms;

namespace Priravex.ViewModel
{
    /// <summary>
    /// View model behind the LED page; syncLock guards the light lists, _appearedDevicesMutex
    /// guards AppearedDevices, the association counters and the popup start flag.
    /// </summary>
    public class LEDViewModel : BaseViewModel
    {
        /// <summary>
        /// Checked and set under _appearedDevicesMutex so only one ShowLoadingPopup run goes past
        /// its start; cleared again at each exit of that run.
        /// </summary>
        private bool _isLoadingPopupStarted;
        private Mutex _appearedDevicesMutex = new Mutex();
        /// <summary>
        /// Number of appeared devices when association began; the denominator of the "(n/m)"
        /// success message in onAssociateDevice.
        /// </summary>
        private int _appearedDevicesCount;
        /// <summary>
        /// Completed associations so far; reset to zero with _appearedDevicesCount once
        /// AppearedDevices is empty.
        /// </summary>
        private int _associatedDeviceCount;
        private bool _isAppearing;
        /// <summary>
        /// Holds the first instance constructed; the constructor never replaces it once set.
        /// </summary>
        public static LEDViewModel GetInstance;

        /// <summary>
        /// The setter swaps the whole collection and raises a change so bound views rebind;
        /// onBluetoothDisconnected clears the list this way.
        /// </summary>
        private ObservableCollection<DeviceViewModel> _discoveredDevices;
        public ObservableCollection<DeviceViewModel> DiscoveredDevices
        {
            get { return _discoveredDevices; }
            set
            {
                _discoveredDevices = value;
                RaisePropertyChanged();
            }
        }

        private ObservableCollection<DeviceViewModel> _discoveredDevicesGateway = new ObservableCollection<DeviceViewModel>();
        public ObservableCollection<DeviceViewModel> DiscoveredDevicesGateway
        {
            get { return _discoveredDevicesGateway; }
            set
            {
                _discoveredDevicesGateway = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Devices waiting to be associated, in order; the entry at index 0 is always the next one
        /// handed to AssociateDevice.
        /// </summary>
        private ObservableCollection<DiscoveredDevice> _appearedDevices = new ObservableCollection<DiscoveredDevice>();
        public ObservableCollection<DiscoveredDevice> AppearedDevices
        {
            get { return _appearedDevices; }
            set
            {
                _appearedDevices = value;
                RaisePropertyChanged();
            }
        }

        #region FIELDS

        /// <summary>
        /// Guards DiscoveredDevices and _discoveredDevicesTmp between discovery events, status
        /// replies, the verification loop and disconnection.
        /// </summary>
        private readonly object syncLock = new object();
        /// <summary>
        /// Set while a DeviceVerification loop is running so a second start returns at once; read
        /// and written under _threadMutex.
        /// </summary>
        private bool m_isTaskStarted = false;
        /// <summary>
        /// The verification loop keeps running while this stays true.
        /// </summary>
        private bool m_isApplicationStarted = true;
        private Mutex _threadMutex = new Mutex();
        /// <summary>
        /// Maps a device's own Name to a display name loaded by LoadDevicesName; AddDevice applies
        /// it, so names only take effect for lights added after loading.
        /// </summary>
        private Dictionary<string, string> _deviceNames = new Dictionary<string, string>();
        private bool _checkAllDevices;
        private bool _isReading;
        /// <summary>
        /// Period of the verification loop in milliseconds: 60000 is 60 seconds.
        /// </summary>
        private int m_deviceTestTime = 60000;
        private bool _isToggled;
        private bool _isSpinnerVisible = false;
        private bool _isBluetoothConnected;
        private bool _isGroupMode = false;

        /// <summary>
        /// Lights that sent a discovery event in the current period; emptied at the end of every
        /// verification pass.
        /// </summary>
        private List<SingleDevice> _discoveredDevicesTmp = new List<SingleDevice>();
        /// <summary>
        /// Devices reported by onDiscoverNewDevice, one entry per UUID; onDeviceAppearance fills in
        /// their short names and picks candidates for AppearedDevices.
        /// </summary>
        private ObservableCollection<DiscoveredDevice> _discoveredFreeDevices = new ObservableCollection<DiscoveredDevice>();

        #endregion

        /// <summary>
        /// Pushes the value to ResetChecked of every listed light, so ResetDevices then acts on all
        /// of them; no property change is raised for this one.
        /// </summary>
        public bool CheckAllDevices
        {
            get { return _checkAllDevices; }
            set
            {
                _checkAllDevices = value;
                foreach (var d in DiscoveredDevices)
                {
                    d.ResetChecked = _checkAllDevices;
                }
            }
        }

        public DeviceViewModel DeviceToChange { get; set; }

        /// <summary>
        /// The constructor resets DeviceManager and wires all Bluetooth and mesh events. Status and
        /// effect replies are only subscribed outside super-admin sessions, matching
        /// onDiscoveredDevice, which only sends status requests in that case.
        /// </summary>
        public LEDViewModel()
        {
            if (GetInstance == null)
            {
                GetInstance = this;
            }

            DiscoveredDevices = new ObservableCollection<DeviceViewModel>();

            IsBluetoothConnected = false;
            // _isReading starts false, so assigning true passes the setter's change check and
            // subscribes onDiscoveredDevice.
            IsReading = true;

            DeviceManager.GetInstance().ReinitInstance();

            if (!SessionType.IsSuperAdmin)
            {
                DependencyService.Get<IDataModelApi>().onStatusResponse += onStatusResponse;
                DependencyService.Get<IDataModelApi>().onCurrentFxResponse += onCurrentFxResponse;
            }

            DependencyService.Get<IBluetoothAdapter>().DeviceConnected += onBluetoothConnected;
            DependencyService.Get<IBluetoothAdapter>().DeviceDisconnected += onBluetoothDisconnected;
            DependencyService.Get<IBluetoothAdapter>().OnBluetoothPowerOn += onBluetoothPowerOn;
        }

        /// <summary>
        /// Each connection calls StartDetectionThread; if a loop is already running,
        /// DeviceVerification returns at once, so only one loop exists.
        /// </summary>
        private void onBluetoothConnected(object sender, DeviceConnectionEventArgs e)
        {
            IsBluetoothConnected = true;

            StartDetectionThread();
        }

        /// <summary>
        /// Runs the loop on the thread pool so its 60-second waits do not hold the event's thread.
        /// </summary>
        private void StartDetectionThread()
        {
           Task.Run(async () => await DetectionThread());
        }

        /// <summary>
        /// Any exception escaping DeviceVerification starts a fresh run through
        /// StartDetectionThread.
        /// </summary>
        private async Task DetectionThread()
        {
            try
            {
                await DeviceVerification();
            }
            catch (Exception e)
            {
                StartDetectionThread();
            }
        }

        /// <summary>
        /// The check-and-set of m_isTaskStarted is done under _threadMutex, and both releases come
        /// before the first await, since a Mutex must be released by the thread that acquired it.
        /// </summary>
        private async Task DeviceVerification()
        {
            _threadMutex.WaitOne();
            if (m_isTaskStarted)
            {
                _threadMutex.ReleaseMutex();
                return;
            }
            m_isTaskStarted = true;
            _threadMutex.ReleaseMutex();

            while (m_isApplicationStarted)
            {
                try
                {
                    // The wait comes first, so each window gets a full period of discovery events
                    // before it is judged.
                    await Task.Delay(m_deviceTestTime);

                    lock (syncLock)
                    {
                        // Nothing listed and nothing heard in the whole window: the adapter is
                        // restarted.
                        if (_discoveredDevices.Count == 0 && _discoveredDevicesTmp.Count == 0)
                        {
                            BluetoothManager.BluetoothAdapter.RestartAdapter();
                        }

                        // A count mismatch means some listed light did not report. Example: three
                        // lights listed, ids 5 and 7 heard, id 9 silent; 9 is collected and
                        // removed from both DiscoveredDevices and DiscoveredDevicesGateway.
                        if (_discoveredDevices.Count != _discoveredDevicesTmp.Count)
                        {
                            // Ids are collected first and removed in a second pass, as removing
                            // from DiscoveredDevices while enumerating it would throw.
                            List<int> lsIds = new List<int>();

                            foreach (DeviceViewModel item in DiscoveredDevices)
                            {
                                if (_discoveredDevicesTmp.FirstOrDefault(x => x.DeviceId == item.Device.DeviceId) == null && item.Device != null)
                                {
                                    lsIds.Add(item.Device.DeviceId);
                                }
                            }

                            foreach (int id in lsIds)
                            {
                                DeviceViewModel vm = DiscoveredDevices.FirstOrDefault(x => x.Device.DeviceId == id);
                                if (vm != null)
                                {
                                    DiscoveredDevices.Remove(vm);
                                }

                                DeviceViewModel vmg = DiscoveredDevicesGateway.FirstOrDefault(x => x.Device.DeviceId == id);
                                if (vmg != null)
                                {
                                    DiscoveredDevicesGateway.Remove(vmg);
                                }
                            }

                            // After any removal, device state, group mode and the group list are
                            // reset the same way a disconnection resets them, while the remaining
                            // lights stay listed.
                            DeviceManager.GetInstance().ReinitInstance();

                            LEDPage.GetInstance().SetGroupMode(false);
                            if (GroupManagerViewModel.Instance != null)
                            {
                                GroupManagerViewModel.Instance.ListGroupDevices = new ObservableCollection<GroupViewModel>();
                            }
                        }

                        // Emptied after every pass, removals or not, so the next window counts
                        // only fresh reports.
                        _discoveredDevicesTmp = new List<SingleDevice>();
                    }
                }
                catch (Exception e)
                {

                }
            }

            // Cleared so a later StartDetectionThread can start a new loop.
            m_isTaskStarted = false;
        }

        /// <summary>
        /// Runs under syncLock so clearing the lists cannot interleave with a verification pass or
        /// a discovery event.
        /// </summary>
        private void onBluetoothDisconnected(object sender, DeviceConnectionEventArgs e)
        {
            lock (syncLock)
            {
                IsBluetoothConnected = false;
                DiscoveredDevices = new ObservableCollection<DeviceViewModel>();
                _discoveredDevicesTmp = new List<SingleDevice>();
                DeviceManager.GetInstance().ReinitInstance();
                LEDPage.GetInstance().SetGroupMode(false);
                if (GroupManagerViewModel.Instance != null)
                {
                    GroupManagerViewModel.Instance.ListGroupDevices = new ObservableCollection<GroupViewModel>();
                }
            }
        }

        /// <summary>
        /// ShowLoadingPopup then waits up to 60 seconds for the connection that follows power-on.
        /// </summary>
        private void onBluetoothPowerOn(object sender, EventArgs e)
        {
            ShowLoadingPopup();
        }

        /// <summary>
        /// Marks the light as heard for the verification loop, then adds it if new and asks for its
        /// status while either its status or its color has not come back.
        /// </summary>
        private void onDiscoveredDevice(object sender, DeviceConnectedToMeshDicoveredEventArgs e)
        {
            try
            {
                // Under the lock, so the presence check does not compare or replace the list
                // meanwhile.
                lock (syncLock)
                {
                    if (_discoveredDevicesTmp.FirstOrDefault(d => d.DeviceId == e.Device.DeviceId) == null)
                    {
                        _discoveredDevicesTmp.Add((SingleDevice)e.Device);
                    }
                }

                bool deviceExist = false;
                int i = 0;
                // Linear search; on a match the loop breaks, so i stays at that light's index for
                // the check below.
                for (i = 0; i < DiscoveredDevices.Count; i++)
                {
                    if (DiscoveredDevices[i].Device.DeviceId == e.Device.DeviceId)
                    {
                        deviceExist = true;
                        break;
                    }
                }

                // Example: a light already listed with StatusReceived true but ColorStatusReceived
                // false gets another status request; a listed light with both flags true only
                // counts as heard.
                if (!deviceExist || (deviceExist && (!DiscoveredDevices[i].StatusReceived || !DiscoveredDevices[i].ColorStatusReceived)))
                {
                    SingleDevice device = (SingleDevice)e.Device;

                    // DeviceManager.AddDevice takes the device by ref, so the object passed to
                    // AddDevice and MeshHelper below may be the one DeviceManager hands back; the
                    // light is only listed when that call returns true.
                    if (!deviceExist && DeviceManager.GetInstance().AddDevice(ref device))
                    {
                        AddDevice(device);
                    }

                    if (!SessionType.IsSuperAdmin)
                    {
                        MeshHelper.StatusRequest(device.DeviceId);
                    }

                    // The spinner is hidden as soon as one light needs handling.
                    IsSpinnerVisible = false;
                }
            }
            catch (Exception f)
            {
            
            }
        }

        #region MESH EVENTS

        /// <summary>
        /// The whole reply is handled under syncLock, so it cannot interleave with list changes
        /// from discovery, verification or disconnection.
        /// </summary>
        private void onStatusResponse(object sender, MessageTransparentResponseEventArgs args)
        {
            lock (syncLock)
            {
                try
                {
                    if (args.Data == null || args.Device == null)
                    {
                        return;
                    }

                    SingleDevice device = args.Device;
                    byte[] data = args.Data;
                    byte powerState = 0;
                    // True only when a six-byte payload was parsed; gates the group power update
                    // further down.
                    bool isAnswerReceived = false;

                    // In a six-byte payload byte 4 selects the type (0x01 gives X1, anything else
                    // V2), bytes 2 and 3 give the version and byte 5 the power state.
                    if (data.Length == 6 && device != null)
                    {
                        device.TypeDevice = data[4] == 0x01 ? SingleDevice.Type.X1 : SingleDevice.Type.V2;
                        device.SetVersion(data[2], data[3]);
                        isAnswerReceived = true;

                        // Mapping as coded: 0x00 to 0, 0x01 to 1, 0x81 to 3, 0x80 to 4; any other
                        // byte leaves powerState at its initial 0.
                        switch (data[5])
                        {
                            case 0x00:
                                powerState = 0;
                                break;
                            case 0x80:
                                powerState = 4;
                                break;
                            case 0x01:
                                powerState = 1;
                                break;
                            case 0x81:
                                powerState = 3;
                                break;
                        }

                        ShowPowerState(device.DeviceId, powerState);
                    }

                    // The current effect is requested after every status reply, parsed or not, so
                    // onCurrentFxResponse follows each status.
                    MeshHelper.GetCurrentFXRequest(device.DeviceId);

                    // Both the view model and its device are flagged, so onDiscoveredDevice stops
                    // re-requesting status once the color has also arrived.
                    foreach (DeviceViewModel v in DiscoveredDevices)
                    {
                        if (v.Device.DeviceId == device.DeviceId)
                        {
                            v.StatusReceived = true;
                            v.Device.StatusReceived = true;
                        }

                        // Every group that the replying light belongs to also gets StatusReceived, the
                        // light's effect and, when the payload was valid, the power state.
                        for (int i = 0; i < GroupManagerViewModel.Instance.ListGroupDevices.Count; i++)
                        {
                            foreach (KeyValuePair<int, int> pair in ((SingleDevice)v.Device).Groups)
                            {
                                // Each value in Groups is a group id; the group is updated only
                                // when it is in ListGroupDevices and DeviceManager also holds a
                                // device under that id.
                                if (v.Device.DeviceId == device.DeviceId && pair.Value == GroupManagerViewModel.Instance.ListGroupDevices[i].Id && DeviceManager.GetInstance().GetDevice(GroupManagerViewModel.Instance.ListGroupDevices[i].Id) != null)
                                {
                                    DeviceManager.GetInstance().GetDevice(GroupManagerViewModel.Instance.ListGroupDevices[i].Id).StatusReceived = true;
                                    DeviceManager.GetInstance().GetDevice(GroupManagerViewModel.Instance.ListGroupDevices[i].Id).CurrentFX = v.Device.CurrentFX;

                                    if (isAnswerReceived)
                                    {
                                        GroupManagerViewModel.Instance.ShowPowerState(GroupManagerViewModel.Instance.ListGroupDevices[i].Id, powerState);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {

                }
            }
        }

        /// <summary>
        /// Byte 1 chooses the reply kind: 0x10 or 0x20 carry a color, any other value is an effect
        /// id from Animation.Effects.
        /// </summary>
        private void onCurrentFxResponse(object sender, MessageTransparentResponseEventArgs args)
        {
            try
            {
                if (args.Data == null || args.Device == null)
                {
                    return;
                }

                SingleDevice device = args.Device;
                Color color = new Color();

                if (args.Data[1] == 0x10 || args.Data[1] == 0x20)
                {
                    // Non-X1 lights read a preset index from byte 3 for both 0x10 and 0x20; X1
                    // lights use the preset only for 0x10.
                    if (!device.SupportX1() || (device.SupportX1() && args.Data[1] == 0x10))
                    {
                        // Preset indexes 0 to 7; yellow and full white have separate X1 presets,
                        // and any other index leaves the default Color.
                        switch (args.Data[3])
                        {
                            case 0x00:
                                color = Color.FromHex(ColorPreset.Red);
                                break;
                            case 0x01:
                                color = Color.FromHex(ColorPreset.Green);
                                break;
                            case 0x02:
                                color = Color.FromHex(ColorPreset.Blue);
                                break;
                            case 0x03:
                                color = device.SupportX1() ? Color.FromHex(ColorPreset.YellowX1) : Color.FromHex(ColorPreset.Yellow);
                                break;
                            case 0x04:
                                color = Color.FromHex(ColorPreset.LightBlue);
                                break;
                            case 0x05:
                                color = Color.FromHex(ColorPreset.Purple);
                                break;
                            case 0x06:
                                color = device.SupportX1() ? Color.FromHex(ColorPreset.FullWhiteX1) : Color.FromHex(ColorPreset.FullWhite);
                                break;
                            case 0x07:
                                color = Color.FromHex(ColorPreset.Pink);
                                break;
                        }
                    }

                    // X1 lights reply with 0x20 with raw RGB in bytes 2 to 4; example: bytes 10,
                    // 20, 30 give Color.FromRgb(10, 20, 30).
                    if (device.SupportX1() && args.Data[1] == 0x20)
                    {
                        color = Color.FromRgb(args.Data[2], args.Data[3], args.Data[4]);
                    }

                    // UpdateDeviceColor sets ColorStatusReceived, which together with
                    // StatusReceived ends the status re-requests in onDiscoveredDevice.
                    UpdateDeviceColor(device, color);

                    //UPDATE IN GROUP
                    foreach (KeyValuePair<int, int> pair in device.Groups)
                    {
                        // Only groups that are listed and have a DeviceManager entry under their
                        // id receive the color and switch to the color icon.
                        for (int i = 0; i < GroupManagerViewModel.Instance.ListGroupDevices.Count; i++)
                        {
                            if (GroupManagerViewModel.Instance.ListGroupDevices[i].Id == pair.Value && DeviceManager.GetInstance().GetDevice(pair.Value) != null)
                            {
                                GroupManagerViewModel.Instance.UpdateDeviceColor(DeviceManager.GetInstance().GetDevice(pair.Value), color);
                                GroupManagerViewModel.Instance.ShowColorIcon(GroupManagerViewModel.Instance.ListGroupDevices[i].Id);
                            }
                        }
                    }
                    ShowColorIcon(device.DeviceId);
                }
                else
                {
                    // Effect ids are hex strings; example: Id "1A" parses to 0x1A and matches a
                    // reply whose byte 1 is 0x1A.
                    BusinessLibrary.Animation.Meta.Effect effect = BusinessLibrary.Animation.Animation.Effects.Find(item => Byte.Parse(item.Id, NumberStyles.HexNumber) == args.Data[1]);
                    BusinessLibrary.Devices.Effect f = new BusinessLibrary.Devices.Effect();
                    f.CurrentEffect = args.Data[1];
                    f.Name = effect.Name;
                    f.V2 = effect.V2;

                    // Parameter values follow the effect's parameter order from byte 2 on: the
                    // first goes to Param_1 from byte 2, the second to Param_2 from byte 3, up to
                    // Param_4 from byte 5; further parameters get no slot.
                    int count = 0;
                    foreach (var param in effect.parameters)
                    {
                        switch (count)
                        {

                            case 0:
                                f.Param_1.Name = param.Name;
                                f.Param_1.SetType(param.Type);
                                f.Param_1.Value = args.Data[2 + count];
                                break;
                            case 1:
                                f.Param_2.Name = param.Name;
                                f.Param_2.SetType(param.Type);
                                f.Param_2.Value = args.Data[2 + count];
                                break;
                            case 2:
                                f.Param_3.Name = param.Name;
                                f.Param_3.SetType(param.Type);
                                f.Param_3.Value = args.Data[2 + count];
                                break;
                            case 3:
                                f.Param_4.Name = param.Name;
                                f.Param_4.SetType(param.Type);
                                f.Param_4.Value = args.Data[2 + count];
                                break;
                        }

                        count++;
                    }

                    // onStatusResponse copies this CurrentFX to the light's groups on the next
                    // status reply.
                    device.CurrentFX = f;

                    //UPDATE IN GROUP
                    foreach (KeyValuePair<int, int> pair in device.Groups)
                    {
                        for (int i = 0; i < GroupManagerViewModel.Instance.ListGroupDevices.Count; i++)
                        {
                            if (GroupManagerViewModel.Instance.ListGroupDevices[i].Id == pair.Value)
                            {
                                GroupManagerViewModel.Instance.ShowAnimIcon(pair.Value);
                                // Every matching group receives the same Effect object as the
                                // light.
                                GroupManagerViewModel.Instance.ListGroupDevices[i].Group.CurrentFX = f;
                            }
                        }
                    }
                    ShowAnimIcon(device.DeviceId);
                }
            }
            catch (Exception e)
            {
            
            }
        }
        #endregion

        /// <summary>
        /// Subscribes or unsubscribes onDiscoveredDevice only when the value changes, so repeated
        /// assignments never attach the handler twice.
        /// </summary>
        public bool IsReading
        {
            get { return _isReading; }
            set
            {
                if (value != _isReading)
                {
                    _isReading = value;
                    if (_isReading)
                    {
                        DependencyService.Get<IDataModelApi>().onDiscoveredDevice += onDiscoveredDevice;
                    }
                    else
                    {
                        DependencyService.Get<IDataModelApi>().onDiscoveredDevice -= onDiscoveredDevice;
                    }
                }
            }
        }

        /// <summary>
        /// Each listed light receives the negated value through ToggleLight.
        /// </summary>
        public bool IsToggled
        {
            get { return _isToggled; }
            set
            {
                _isToggled = value;
                foreach (var device in _discoveredDevices)
                {
                    device.ToggleLight(!_isToggled);
                }
                RaisePropertyChanged();
            }
        }

        public bool IsSpinnerVisible
        {
            get { return _isSpinnerVisible; }
            set
            {
                _isSpinnerVisible = value;
                RaisePropertyChanged();
            }
        }

        public bool IsBluetoothConnected
        {
            get { return _isBluetoothConnected; }
            set
            {
                _isBluetoothConnected = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Pushed to every listed light; AddDevice copies the current value to lights added later.
        /// </summary>
        public bool IsGroupMode
        {
            get { return _isGroupMode; }
            set
            {
                _isGroupMode = value;
                foreach (var device in _discoveredDevices)
                {
                    device.IsGroupMode = value;
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Updates only the first matching light and then returns; ShowColorIcon does the same,
        /// while ShowPowerState updates every match.
        /// </summary>
        public void ShowAnimIcon(int deviceId)
        {
            foreach (var d in DiscoveredDevices)
            {
                if (d.Device.DeviceId == deviceId)
                {
                    d.ShowAnimButton = true;
                    d.ShowColorButton = false;
                    return;
                }
            }
        }

        public void ShowColorIcon(int deviceId)
        {
            foreach (var d in DiscoveredDevices)
            {
                if (d.Device.DeviceId == deviceId)
                {
                    d.ShowAnimButton = false;
                    d.ShowColorButton = true;
                    return;
                }
            }
        }

        public void ShowPowerState(int deviceId, byte powerMode)
        {
            foreach (var d in DiscoveredDevices)
            {
                if (d.Device.DeviceId == deviceId)
                {
                    d.PowerState = powerMode;
                }
            }
        }

        /// <summary>
        /// Takes syncLock itself because onCurrentFxResponse calls it without holding the lock.
        /// </summary>
        public void UpdateDeviceColor(BusinessLibrary.Devices.Device device, Color color)
        {
            lock (syncLock)
            {
                foreach (var d in DiscoveredDevices)
                {
                    if (d.Device.DeviceId == device.DeviceId)
                    {
                        d.Color = color;
                        d.ColorStatusReceived = true;
                    }
                }
            }
        }

        /// <summary>
        /// The display name comes from _deviceNames, keyed by the device's own Name, when an entry
        /// exists; otherwise the view model keeps what DeviceViewModel set.
        /// </summary>
        public void AddDevice(BusinessLibrary.Devices.Device device)
        {
            DeviceViewModel d = new DeviceViewModel(this, device);
            d.IsGroupMode = IsGroupMode;

            if (_deviceNames.ContainsKey(device.Name))
            {
                d.Name = _deviceNames[device.Name];
            }

            lock (syncLock)
            {
                DiscoveredDevices.Add(d);
            }
        }

        public void SetGroup(int groupid)
        {
            foreach (var device in DiscoveredDevices)
            {
                device.SetGroup(groupid);
            }
        }

        /// <summary>
        /// Each light is first cleared, then flagged when any value in its Groups equals groupid,
        /// so a previous group's flags never linger.
        /// </summary>
        public void SetToggleDevices(int groupid)
        {
            foreach (var device in DiscoveredDevices)
            {
                Dictionary<int, int> lsGroups = ((SingleDevice)device.Device).Groups;
                device.IsBelongToGroup = false;

                foreach (KeyValuePair<int, int> pair in lsGroups)
                {
                    if (pair.Value == groupid)
                    {
                        device.IsBelongToGroup = true;
                    }
                }
            }
        }

        /// <summary>
        /// Blocks on the PCLStorage calls through Result. A devices.xml that fails to parse is
        /// deleted, leaving the map empty; otherwise every XmlItem maps its name attribute to its
        /// value attribute, and a repeated name makes ToDictionary throw.
        /// </summary>
        public async void LoadDevicesName()
        {
            IFolder rootFolder = FileSystem.Current.LocalStorage;

            ExistenceCheckResult result = rootFolder.CheckExistsAsync("devices.xml").Result;
            string xmlDevicesNames = "";
            // Cleared first, so a missing or deleted file leaves no stale names behind.
            _deviceNames.Clear();

            if (result == ExistenceCheckResult.FileExists)
            {
                IFile file = rootFolder.GetFileAsync("devices.xml").Result;
                xmlDevicesNames = file.ReadAllTextAsync().Result;

                XElement xmlTree = null;
                try
                {
                    xmlTree = XElement.Parse(xmlDevicesNames);
                }
                catch (Exception e)
                {
                    file.DeleteAsync();
                    return;
                }

                _deviceNames = xmlTree.Descendants("XmlItem").ToDictionary(x => (string)x.Attribute("name"), x => (string)x.Attribute("value"));
            }
        }

        /// <summary>
        /// Shows a connecting dialog until Bluetooth connects or 60 seconds pass, then a search
        /// dialog until a light is listed or 30 seconds pass. When no light turned up but free
        /// devices were seen, it starts associating the appeared ones.
        /// </summary>
        public async void ShowLoadingPopup()
        {
            _appearedDevicesMutex.WaitOne();
            if (_isLoadingPopupStarted)
            {
                _appearedDevicesMutex.ReleaseMutex();
                return;
            }
            _isLoadingPopupStarted = true;
            _appearedDevicesMutex.ReleaseMutex();

            // Already connected: the run ends at once without any dialog.
            if (IsBluetoothConnected)
            {
                _isLoadingPopupStarted = false;
                return;
            }

            IProgressDialog pd = UserDialogs.Instance.Loading(LocalizedStrings.ledPage_connectingToBluetooth, null, null, true);

            // Polled once a second; example: a connection after 12 seconds ends the wait on the
            // 12th or 13th check.
            DateTime timeOut = DateTime.Now.AddSeconds(60);
            bool isConnected = true;
            while (isConnected)
            {
                await Task.Delay(1000);
                if (IsBluetoothConnected)
                {
                    isConnected = false;
                }
                if (DateTime.Now > timeOut)
                {
                    isConnected = false;
                }
            }
            pd.Dispose();
            pd = null;

            if (IsBluetoothConnected)
            {
                UserDialogs.Instance.ShowSuccess(LocalizedStrings.ledPage_connectingToBluetoothSuccess, 2000);

                DependencyService.Get<IMeshModelApi>().SetDeviceDiscoveryFilterEnabled(true);
                // Removed first, so a later connection does not add them again.
                DependencyService.Get<IMeshModelApi>().onDiscoverNewDevice -= onDiscoverNewDevice;
                DependencyService.Get<IMeshModelApi>().onDiscoverNewDevice += onDiscoverNewDevice;
                DependencyService.Get<IMeshModelApi>().onDiscoverAppearedDevice -= onDeviceAppearance;
                DependencyService.Get<IMeshModelApi>().onDiscoverAppearedDevice += onDeviceAppearance;

                pd = UserDialogs.Instance.Loading(LocalizedStrings.ledPage_devicesSearch, null, null, true);

                timeOut = DateTime.Now.AddSeconds(30);
                isConnected = false;
                while (!isConnected)
                {
                    await Task.Delay(1000);
                    if (DiscoveredDevices.Count > 0)
                    {
                        isConnected = true;
                    }
                    if (DateTime.Now > timeOut)
                    {
                        isConnected = true;
                    }
                }

                pd.Dispose();
                pd = null;

                // Association starts with AppearedDevices[0]; each completion then triggers the
                // next one in onAssociateDevice until the list is empty.
                if (DiscoveredDevices.Count == 0 && _discoveredFreeDevices.Count > 0)
                {
                    DependencyService.Get<IMeshModelApi>().onAssociateDevice += onAssociateDevice;
                    DependencyService.Get<IMeshModelApi>().onAssociatingUpdate += onAssociatingUpdate;
                    if (AppearedDevices.Count > 0)
                    {
                        // Snapshot of the queue length, so the success messages read 1/3, 2/3, 3/3
                        // as devices finish.
                        _appearedDevicesCount = AppearedDevices.Count;

                        var device = AppearedDevices[0];
                        DependencyService.Get<IMeshModelApi>().AssociateDevice(device.DeviceHash, 0, false, device.ShortName);
                        UserDialogs.Instance.Loading(LocalizedStrings.ledPage_associationInProgress + device.ShortName, null, null, true, null);
                        await Task.Delay(2000);
                    }
                }
                else
                {
                    DependencyService.Get<IMeshModelApi>().SetDeviceDiscoveryFilterEnabled(true);
                }
            }
            else
            {
                UserDialogs.Instance.ShowError(LocalizedStrings.ledPage_connectingToBluetoothFailed, 2000);
            }
            // Cleared so a later power-on can run the popup again.
            _isLoadingPopupStarted = false;
        }

        /// <summary>
        /// UUIDs are compared case-insensitively; a known device only gets its RSSI and TTL
        /// refreshed, so the list holds one entry per UUID.
        /// </summary>
        private void onDiscoverNewDevice(object sender, BusinessLibrary.Mesh.Events.DeviceDiscoveredEventArgs e)
        {
            bool containsDevice = false;
            for (int i = 0; i < _discoveredFreeDevices.Count; i++)
            {
                if (_discoveredFreeDevices[i].ScanInfo.m_uuid.Equals(e.Uuid, StringComparison.CurrentCultureIgnoreCase))
                {
                    _discoveredFreeDevices[i].ScanInfo.m_rssi = e.Rssi;
                    _discoveredFreeDevices[i].ScanInfo.m_ttl = e.TTL;
                    _discoveredFreeDevices[i].ScanInfo.Updated();
                    containsDevice = true;
                    break;
                }
            }

            if (!containsDevice)
            {
                _discoveredFreeDevices.Add(new DiscoveredDevice(e.Uuid, e.Rssi, e.UuidHash, e.TTL));
            }
        }

        /// <summary>
        /// Handles a finished association, holding _appearedDevicesMutex throughout. Example: with
        /// three queued, the first completion counts 1, shows "(1/3)", removes that device and
        /// starts associating the next. After the last one the counters reset and both association
        /// handlers are detached.
        /// </summary>
        private async void onAssociateDevice(object sender, DeviceAssociatedEventArgs args)
        {
            DeviceAssociatedEventArgs e = args;
            _appearedDevicesMutex.WaitOne();
            for (int i = 0; i < AppearedDevices.Count; i++)
            {
                if (AppearedDevices[i].DeviceHash == e.DeviceHash)
                {
                    _associatedDeviceCount++;
                    UserDialogs.Instance.ShowSuccess(LocalizedStrings.ledPage_associationDone + AppearedDevices[i].ShortName + "(" + _associatedDeviceCount + "/" + _appearedDevicesCount + ")", 2000);
                    await Task.Delay(1000);
                    AppearedDevices.RemoveAt(i);
                    break;
                }
            }

            if (AppearedDevices.Count > 0)
            {
                DiscoveredDevice curDevice = AppearedDevices[0];
                if (curDevice != null)
                {
                    DependencyService.Get<IMeshModelApi>().AssociateDevice(curDevice.DeviceHash, 0, false, curDevice.ShortName);
                    UserDialogs.Instance.Loading(LocalizedStrings.ledPage_associationInProgress + curDevice.ShortName, null, null, true, null);
                }
            }
            else
            {
                _associatedDeviceCount = 0;
                _appearedDevicesCount = 0;
                DependencyService.Get<IMeshModelApi>().onAssociateDevice -= onAssociateDevice;
                DependencyService.Get<IMeshModelApi>().onAssociatingUpdate -= onAssociatingUpdate;
            }
            _appearedDevicesMutex.ReleaseMutex();
        }

        /// <summary>
        /// Progress is StepsCompleted divided by TotalSteps as a double; example: 3 of 4 steps
        /// gives 0.75, where integer division would give 0.
        /// </summary>
        private void onAssociatingUpdate(object sender, DeviceAssociatingUpdateEventArgs args)
        {
            DeviceAssociatingUpdateEventArgs e = args;
            _appearedDevicesMutex.WaitOne();
            for (int i = 0; i < AppearedDevices.Count; i++)
            {
                if (AppearedDevices[i].DeviceHash == e.DeviceHash)
                {
                    AppearedDevices[i].ProgressBarVisibility = true;
                    AppearedDevices[i].Progress = e.StepsCompleted / ((double)e.TotalSteps);
                }
            }
            _appearedDevicesMutex.ReleaseMutex();
        }

        /// <summary>
        /// Only devices already seen by onDiscoverNewDevice count. One is queued when its hash is
        /// not yet in AppearedDevices and its short name starts with "BLA", so repeated appearances
        /// never queue it twice.
        /// </summary>
        private void onDeviceAppearance(object sender, DeviceAppearedEventArgs args)
        {
            for (int i = 0; i < _discoveredFreeDevices.Count; i++)
            {
                if (args.UuidHash == _discoveredFreeDevices[i].DeviceHash)
                {
                    _discoveredFreeDevices[i].ShortName = args.ShortName;
                    bool isAppeared = false;
                    _appearedDevicesMutex.WaitOne();
                    foreach (DiscoveredDevice e in AppearedDevices)
                    {
                        if (e.DeviceHash == args.UuidHash)
                        {
                            isAppeared = true;
                        }
                    }

                    if (!isAppeared && _discoveredFreeDevices[i].ShortName.Length >= 3 && _discoveredFreeDevices[i].ShortName.Substring(0, 3).Contains("BLA"))
                    {
                        AppearedDevices.Add(_discoveredFreeDevices[i]);
                        IsSpinnerVisible = false;
                    }

                    _appearedDevicesMutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Iterates over a copy, so removing each reset light from DiscoveredDevices does not
        /// disturb the loop; resets are sent 250 ms apart.
        /// </summary>
        public async void ResetDevices()
        {
            UserDialogs.Instance.ShowLoading("Resetting devices...", null);

            List<DeviceViewModel> lsDevices = DiscoveredDevices.ToList();
            foreach (var item in lsDevices.Where(item => item.ResetChecked))
            {
                MeshHelper.ResetDevice(item.Device.DeviceId);

                lock (syncLock)
                {
                    DiscoveredDevices.Remove(item);
                }

                await Task.Delay(250);
            }

            UserDialogs.Instance.HideLoading();
        }
    }
}
