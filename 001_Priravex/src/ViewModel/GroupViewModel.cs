/*
 * Represents one group of mesh devices in the group manager list, backed by a GroupDevice from
 * DeviceManager. The group is either added by id or created new, and initGroup then copies its id
 * and name, sets its power state to 0 and builds the commands. The on/off command sends a power
 * mode to the group's id, records it in DeviceManager and copies the new state onto every device
 * view model in the group. The delete command asks for confirmation, removes the group from every
 * device and then from the parent.
 */
using Priravex.BusinessLibrary.Devices;
using Xamarin.Forms;
using Priravex.BusinessLibrary.Mesh;
using System.Windows.Input;
using System.Linq;
using Priravex.Localization;

namespace Priravex.ViewModel
{
    public class GroupViewModel : BaseViewModel
    {
        private GroupManagerViewModel _groupManagerInstance;
        private Color _color;
        private GroupDevice _group;

        private string _name;
        private int _id;

        private bool _showAnimButton;
        private bool _showColorButton;
        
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

        public GroupDevice Group
        {
            get
            {
                return _group;
            }

            set
            {
                _group = value;
            }
        }

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
                // Writes through to Group, so the group must exist before Name is set.
                this.Group.LocalName = _name;
                RaisePropertyChanged();
            }
        }

        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
                RaisePropertyChanged();
            }
        }



        #region NormalMode binding
        

        public bool ShowAnimButton
        {
            get
            {
                return this._showAnimButton;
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
                return _showColorButton;
            }
            set
            {
                _showColorButton = value;
                RaisePropertyChanged();
            }
        }
        #endregion
        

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
                return _group.PowerState;
            }
            set
            {
                _group.PowerState = value;
                // As for devices, 0x01 and 0x03 show the on icon and anything else shows the off
                // icon; the value is also stored in the group.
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

        public ICommand CommandOnOff { get; set; }

        public ICommand CommandGroupToChange { get; set; }

        public ICommand DeleteGroup { get; set; }

        public GroupViewModel(GroupManagerViewModel parent, int id)
        {
            _groupManagerInstance = parent;

            // AddGroup may return null. In that case initGroup is skipped, and Id, Name and all
            // three commands stay unset.
            _group = DeviceManager.GetInstance().AddGroup(id);

            if (_group != null)
            {
                initGroup();
            }
        }

        public GroupViewModel(GroupManagerViewModel parent)
        {
            _groupManagerInstance = parent;

            _group = DeviceManager.GetInstance().AddNewGroup();

            initGroup();
        }

        private void initGroup()
        {
            Id = _group.DeviceId;
            Name = _group.LocalName;
            // Starts at 0 whatever state the group had; this stores 0 in the group and shows the
            // off icon.
            this.PowerState = 0x00;

            CommandOnOff = new Command(() =>
            {
                // Uses the same selection as DeviceViewModel.ToggleLight: plain ON or OFF flips to
                // the plain opposite, and any other state flips to the temporary opposite. The
                // mode is sent to the group's id.
                if (_group.GetPowered())
                {
                    if (_group.PowerState == (byte)PowerMode.ON || _group.PowerState == (byte)PowerMode.OFF)
                    {
                        MeshHelper.SetPowerMode(_group.DeviceId, PowerMode.OFF);
                        PowerState = (byte)PowerMode.OFF;
                        _group.PowerState = (byte)PowerMode.OFF;
                    }
                    else
                    {
                        MeshHelper.SetPowerMode(_group.DeviceId, PowerMode.TMP_OFF);
                        PowerState = (byte)PowerMode.TMP_OFF;
                        _group.PowerState = (byte)PowerMode.TMP_OFF;
                    }
                }
                else
                {
                    if (_group.PowerState == (byte)PowerMode.OFF || _group.PowerState == (byte)PowerMode.ON)
                    {
                        MeshHelper.SetPowerMode(_group.DeviceId, PowerMode.ON);
                        PowerState = (byte)PowerMode.ON;
                        _group.PowerState = (byte)PowerMode.ON;
                    }
                    else
                    {
                        MeshHelper.SetPowerMode(_group.DeviceId, PowerMode.TMP_ON);
                        PowerState = (byte)PowerMode.TMP_ON;
                        _group.PowerState = (byte)PowerMode.TMP_ON;
                    }
                }

                // The chosen mode is also recorded for the group in DeviceManager.
                DeviceManager.GetInstance().SetGroupPowerMode(_group.DeviceId,PowerState);

                // Member devices get the new state here rather than from the mesh. A device counts
                // as a member when its group values contain this group's id, and every entry must
                // wrap a SingleDevice for the cast.
                foreach (DeviceViewModel dev in LEDViewModel.GetInstance.DiscoveredDevices)
                {
                    if (((SingleDevice)dev.Device).Groups.Values.Contains(_group.DeviceId))
                    {
                        dev.PowerState = _group.PowerState;
                    }
                }
            });

            CommandGroupToChange = new Command(() =>
            {
                _groupManagerInstance.GroupToChange = this;
            });

            DeleteGroup = new Command(async () => {
                // DisplayAlert returns true only when OK is chosen; cancelling keeps the group.
                if (await Application.Current.MainPage.DisplayAlert("...", LocalizedStrings.groupPage_msgDeleteGroup, LocalizedStrings.action_OK, LocalizedStrings.action_Cancel))
                {
                    deleteGroupMethod();
                }
            });
        }

        /// <summary>
        /// The loop casts each device to SingleDevice. RemoveGroup returns the slot the group held,
        /// or a negative value when the device was not a member, and only members are updated in
        /// DeviceManager and on the mesh. Id equals _group.DeviceId, set in initGroup. The view
        /// model leaves the parent list only after every device has been processed.
        /// </summary>
        private void deleteGroupMethod()
        {
            foreach (SingleDevice s in DeviceManager.GetInstance().GetDevices())
            {
                int playlistIndex = s.RemoveGroup(_group.DeviceId);
                if (playlistIndex >= 0)
                {
                    DeviceManager.GetInstance().RemoveGroupToDevice(s.DeviceId, Id);
                    MeshHelper.RemoveGroupToDevice(s, s.DeviceId, playlistIndex);
                }
            }
            _groupManagerInstance.RemoveGroup(this);
        }
    }
}
