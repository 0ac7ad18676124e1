/*
 * Wraps one mesh device as a bindable list entry. It mirrors the device's name and power state
 * into properties that raise change notifications, and it drives the device through MeshHelper.
 * The power command reads GetPowered, and ToggleLight picks the next PowerMode, sends it over the
 * mesh and stores it back into the device, which also swaps the power icon. Visibility flags
 * combine the session's super-admin flag with group mode. SetGroup adds or removes the device's
 * membership in a group, both in DeviceManager and on the mesh.
 */
using Priravex.BusinessLibrary.Devices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Priravex.BusinessLibrary.Mesh;
using System.Windows.Input;
using Priravex.Tools;


namespace Priravex.ViewModel
{
    public class DeviceViewModel : BaseViewModel
    {
        // reference of ledviewmodel instance
        private LEDViewModel _ledViewModelInstance;
        private Color _color;
        /// <summary>
        /// The wrapped device. Name, PowerState, IsGroupMode and the command lambdas all read or
        /// write it, so it must be set before any of them run.
        /// </summary>
        private BusinessLibrary.Devices.Device _device;

        private string _name;
        private bool _resetChecked;

        private bool _showAnimButton;
        private bool _showColorButton;

        private bool _isGroupMode;
        private bool _canShowSwitch;
        private bool _isBelongToGroup;

        private bool _statusReceived;
        private bool _colorStatusReceived;

        private string _imagePower;


        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                RaisePropertyChanged();
            }
        }

        public BusinessLibrary.Devices.Device Device
        {
            get
            {
                return _device;
            }

            set
            {
                _device = value;
                RaisePropertyChanged();
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                // Writes through to the device, so Device must already be set; the constructor
                // assigns _device before its first use of Name.
                Device.LocalName = _name;
                RaisePropertyChanged();
            }
        }

        public bool ResetChecked
        {
            get
            {
                return _resetChecked;
            }
            set
            {
                 _resetChecked = value;
                RaisePropertyChanged();
            }
        }


        #region Login Mode
        public bool ShowAdminMode
        {
            get
            {
                return SessionType.IsSuperAdmin;
            }
        }


        public bool ShowPowerAndCalendar
        {
            get
            {
                return !SessionType.IsSuperAdmin && !IsGroupMode;
            }
        }
        #endregion

        #region NormalMode binding
        public bool ShowNormalMode
        {
            get
            {
                return !SessionType.IsSuperAdmin;
            }
        }

        public bool ShowAnimButton
        {
            get
            {
                // Shown only outside super-admin sessions, when the flag is set and group mode is
                // off. The constructor starts the flag false, so the button stays hidden until
                // something sets it true.
                return ShowNormalMode && this._showAnimButton && !_isGroupMode;
            }
            set
            {
                this._showAnimButton = value;
                RaisePropertyChanged();
            }
        }


        public bool ShowColorButton
        {
            get
            {
                // Same rule as ShowAnimButton, but here the flag starts true.
                return ShowNormalMode && _showColorButton && !_isGroupMode;
            }
            set
            {
                _showColorButton = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region GroupMode binding

        public bool IsGroupMode
        {
            get
            {
                return _isGroupMode;
            }
            set
            {
                _isGroupMode = value;
                // The cast requires the wrapped device to be a SingleDevice. In group mode the
                // switch shows when the device has fewer than SingleDevice.MAX_GROUPS groups, or
                // when IsBelongToGroup is already true. So a device with every group slot taken
                // shows it only in the second case. Outside group mode the switch is hidden.
                if (_isGroupMode && (((SingleDevice)_device).Groups.Count < SingleDevice.MAX_GROUPS || IsBelongToGroup))
                {
                    CanShowSwitch = true;
                }
                else
                {
                    CanShowSwitch = false;
                }
                RaisePropertyChanged();
            }
        }

        public bool CanShowSwitch
        {
            get
            {
                return _canShowSwitch;
            }
            set
            {
                this._canShowSwitch = value;
                RaisePropertyChanged();
            }
        }

        public bool IsBelongToGroup
        {
            get
            {
                return _isBelongToGroup;
            }
            set
            {
                _isBelongToGroup = value;
                RaisePropertyChanged();
            }
        }

        #endregion 

        public bool StatusReceived
        {
            get
            {
                return _statusReceived;
            }
            set
            {
                _statusReceived = value;
                RaisePropertyChanged();
            }
        }

        public bool ColorStatusReceived
        {
            get
            {
                return _colorStatusReceived;
            }
            set
            {
                this._colorStatusReceived = value;
                RaisePropertyChanged();
            }
        }

        public string ImagePower
        {
            get
            {
                return _imagePower;
            }
            set
            {
                _imagePower = value;
                RaisePropertyChanged();
            }
        }

        public byte PowerState
        {
            get
            {
                return _device.PowerState;
            }
            set
            {
                _device.PowerState = value;
                // Values 0x01 and 0x03 show the on icon; every other value, including 0, shows the
                // off icon.
                if (value == 0x01 || value == 0x03)
                {
                    ImagePower = "power_on.png";
                }
                else
                {
                    ImagePower = "power_off.png";
                }
                RaisePropertyChanged();
            }
        }

        public ICommand CommandDeviceToChange { get; set; }

        public ICommand CommandPower { get; set; }

        public DeviceViewModel(LEDViewModel parent, BusinessLibrary.Devices.Device device)
        {
            _ledViewModelInstance = parent;

            _device = device;
            // Goes through the Name setter, which writes the same name back to the device.
            Name = _device.LocalName;
            // These backing fields are set directly, so no change notification fires for them
            // during construction.
            this._statusReceived = device.StatusReceived;
            this._colorStatusReceived = false;
            _showAnimButton = false;
            _showColorButton = true;
            // The device keeps its power state (OFF until a status arrives); this also sets the
            // initial power icon.
            PowerState = _device.PowerState;

            CommandPower = new Command(() =>
            {
                // GetPowered reports the device's current state, and ToggleLight sends the
                // opposite one.
                ToggleLight(_device.GetPowered());
            });

            CommandDeviceToChange = new Command(() =>
            {
                // Hands this entry to the parent LEDViewModel as the device selected for change.
                _ledViewModelInstance.DeviceToChange = this;
            });
        }


        /// <summary>
        /// Switches the device to the opposite of powered. A device in plain ON or OFF gets plain
        /// ON or OFF; any other state gets the temporary variant. For example, a device in TMP_ON
        /// with powered true goes to TMP_OFF. Each branch sends the mode over the mesh first, then
        /// stores it through PowerState, which also updates the icon.
        /// </summary>
        public void ToggleLight(bool powered)
        {
            if (powered)
            {
                if (_device.PowerState == (byte)PowerMode.ON || _device.PowerState == (byte)PowerMode.OFF)
                {
                    MeshHelper.SetPowerMode(_device.DeviceId, PowerMode.OFF);
                    PowerState = (byte)PowerMode.OFF;
                    _device.PowerState = (byte)PowerMode.OFF;
                }
                else
                {
                    MeshHelper.SetPowerMode(_device.DeviceId, PowerMode.TMP_OFF);
                    PowerState = (byte)PowerMode.TMP_OFF;
                    _device.PowerState = (byte)PowerMode.TMP_OFF;
                }
            }
            else
            {
                if (_device.PowerState == (byte)PowerMode.OFF || _device.PowerState == (byte)PowerMode.ON)
                {
                    MeshHelper.SetPowerMode(_device.DeviceId, PowerMode.ON);
                    PowerState = (byte)PowerMode.ON;
                    _device.PowerState = (byte)PowerMode.ON;
                }
                else
                {
                    MeshHelper.SetPowerMode(_device.DeviceId, PowerMode.TMP_ON);
                    PowerState = (byte)PowerMode.TMP_ON;
                    _device.PowerState = (byte)PowerMode.TMP_ON;
                }
            }
        }

        /// <summary>
        /// Runs as async void, so callers cannot await it, and the 250 ms waits only delay the end
        /// of this method. IsBelongToGroup decides the direction: true adds the device to groupid,
        /// false removes it.
        /// </summary>
        public async void SetGroup(int groupid)
        {
            if (this.IsBelongToGroup)
            {     
                // DeviceManager returns the playlist slot it assigned, or -1 when the group could
                // not be added; on -1 nothing is sent to the mesh.
                int playlistIndex = DeviceManager.GetInstance().AddGroupToDevice(this._device.DeviceId, 0,
                    groupid);
                if (playlistIndex != -1)
                {
                    MeshHelper.StatusRequest(_device.DeviceId);
                    MeshHelper.AddGroupToDevice(this._device, this._device.DeviceId, playlistIndex, groupid);

                    await Task.Delay(250);
                }
            }
            else
            {
                // RemoveGroup returns the slot the group occupied, or a negative value when the
                // device was not in it. DeviceManager and the mesh are told only in the first
                // case, using that old slot.
                int oldIndex = ((SingleDevice)this.Device).RemoveGroup(groupid);
                if (oldIndex >= 0)
                {
                    DeviceManager.GetInstance().RemoveGroupToDevice(this._device.DeviceId, groupid);
                    MeshHelper.RemoveGroupToDevice(this._device, this._device.DeviceId, oldIndex);
                    
                    await Task.Delay(250);
                }
            }
        }
    }
}
