/*
 * Keeps the list of device-group view models behind a group screen and the saved display names for
 * those groups. The constructor loads the names from "groups.xml" in local storage and sets up the
 * command that adds a new group. DiscoveredGroup adds each group reported by a device once, and
 * links the device to it in the DeviceManager singleton. Colour, icon and power changes are
 * applied to the matching groups, and the colour and icon changes are also sent through the
 * LEDViewModel singleton to every discovered device whose Groups values hold the group id.
 */
using Priravex.BusinessLibrary.Devices;
using Priravex.Tools;
using PCLStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Priravex.ViewModel
{
    public class GroupManagerViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only by the first instance constructed; later instances leave it pointing at that
        /// first one.
        /// </summary>
        public static GroupManagerViewModel Instance;

        /// <summary>
        /// Maps a group's Group.Name to the display name saved for it. Entries are read from the
        /// "name" and "value" attributes of each XmlItem element in groups.xml.
        /// </summary>
        private Dictionary<string, string> _groupNames = new Dictionary<string, string>();

        private System.Collections.ObjectModel.ObservableCollection<GroupViewModel> _listGroupDevices;

        public System.Collections.ObjectModel.ObservableCollection<GroupViewModel> ListGroupDevices
        {
            get { return _listGroupDevices; }
            // Passing null to RaisePropertyChanged reports a change to every property, not only
            // this one.
            set { _listGroupDevices = value; RaisePropertyChanged(null); }
        }

        public System.Windows.Input.ICommand CommandNewGroup
        {
            get;
            set;
        }

        public GroupViewModel GroupToChange { get; set; }

        public GroupManagerViewModel()
        {
            if (Instance == null)
            {
                Instance = this;
            }
            _listGroupDevices = new System.Collections.ObjectModel.ObservableCollection<GroupViewModel>();
            
            // A new group is marked as having received its status and starts in colour mode, so
            // its colour button shows rather than the animation button.
            CommandNewGroup = new Xamarin.Forms.Command(() =>
            {
                var g = new GroupViewModel(this);
                ListGroupDevices.Add(g);
                var id = g.Id;
                DeviceManager.GetInstance().GetDevice(id).StatusReceived = true;
                ShowColorIcon(id);
            });

            PCLStorage.IFolder rootFolder = PCLStorage.FileSystem.Current.LocalStorage;

            // Blocks on the storage calls with .Result, so the file is fully read before the
            // constructor returns.
            var result = rootFolder.CheckExistsAsync("groups.xml").Result;
            string content = "";
            if (result == PCLStorage.ExistenceCheckResult.FileExists)
            {
                var file = rootFolder.GetFileAsync("groups.xml").Result;
                content = file.ReadAllTextAsync().Result;
                System.Xml.Linq.XElement xml = null;
                try
                {
                    xml = System.Xml.Linq.XElement.Parse(content);
                }
                catch (Exception e)
                {
                    // If the XML can't be parsed, the file is deleted and the constructor stops
                    // early. The list and the command are already set up, and no saved names are
                    // loaded.
                    file.DeleteAsync();
                    return;
                }
                // ToDictionary throws if two XmlItem elements share a name. That call sits outside
                // the try, so such a file makes the constructor throw.
                _groupNames = xml.Descendants("XmlItem").ToDictionary(x => (string)x.Attribute("name"), x => (string)x.Attribute("value"));
            }
        }

        public async void RemoveGroup(GroupViewModel group)
        {
            ListGroupDevices.Remove(group);
            // The file is rewritten only when a saved name existed for this group.
            if (_groupNames.ContainsKey(group.Group.Name))
            {
                _groupNames.Remove(group.Group.Name);
                await Tools.Tools.SaveFile("groups.xml", _groupNames);
            }
        }

        public void DiscoveredGroup(int deviceId, int groupId, int index, int version)
        {
            bool groupExists = false;
            // The scan runs to the end even after a match, since it only sets a flag.
            for (int i = 0; i < _listGroupDevices.Count; i++)
            {
                if (groupId == _listGroupDevices[i].Id)
                    groupExists = true;
            }
            if (!groupExists)
            {
                var neo = new GroupViewModel(this, groupId);

                // When the new view model has no Group, nothing is linked or added.
                if (neo.Group != null)
                {
                    // Keeps the lowest non-zero version reported so far. For example, a stored 5
                    // with a reported 3 becomes 3, while a stored 2 with a reported 4 stays 2.
                    if (neo.Group.Version == 0 || neo.Group.Version > version)
                    {
                        neo.Group.Version = version;
                    }
                    DeviceManager.GetInstance().AddGroupToDevice(deviceId, index, groupId);

                    // The new group copies its colour and button state from the discovered device
                    // with the same id. If either button is shown, it also takes that device's
                    // current effect.
                    foreach (var device in LEDViewModel.GetInstance.DiscoveredDevices)
                    {
                        if (device.Device.DeviceId == deviceId)
                        {
                            neo.Color = device.Color;
                            neo.ShowAnimButton = device.ShowAnimButton;
                            neo.ShowColorButton = device.ShowColorButton;
                            if (device.ShowAnimButton || device.ShowColorButton)
                            {
                                DeviceManager.GetInstance().GetDevice(groupId).StatusReceived = true;
                                DeviceManager.GetInstance().GetDevice(groupId).CurrentFX = device.Device.CurrentFX;
                            }
                        }
                    }
                    if (_groupNames.ContainsKey(neo.Group.Name))
                    {
                        neo.Name = _groupNames[neo.Group.Name];
                    }

                    ListGroupDevices.Add(neo);
                }
            }
            else
            {
                foreach (var group in ListGroupDevices)
                {
                    if (groupId == group.Id)
                    {
                        // The value this call returns is not used.
                        DeviceManager.GetInstance().GetSingleDevice(deviceId);
                        DeviceManager.GetInstance().AddGroupToDevice(deviceId, index, groupId);
                        if (group.Group.Version == 0 || group.Group.Version > version)
                        {
                            group.Group.Version = version;
                        }
                    }
                }
            }
        }

        public void UpdateDeviceColor(BusinessLibrary.Devices.Device device, Xamarin.Forms.Color color)
        {
            foreach (var group in ListGroupDevices)
            {
                if (group.Group.DeviceId == device.DeviceId)
                {
                    group.Color = color;
                }
            }

            foreach (var led in LEDViewModel.GetInstance.DiscoveredDevices)
            {
                // The cast requires every discovered device's Device to be a SingleDevice, or it
                // throws InvalidCastException.
                if (((SingleDevice)led.Device).Groups.Values.Contains(device.DeviceId))
                {
                    LEDViewModel.GetInstance.UpdateDeviceColor(led.Device, color);
                }
            }
        }

        /// <summary>
        /// Colour mode and animation mode are kept exclusive: each group with this id shows only
        /// the colour button. Member devices are switched the same way through LEDViewModel.
        /// </summary>
        public void ShowColorIcon(int deviceId)
        {
            foreach (var group in ListGroupDevices)
            {
                if (group.Id == deviceId)
                {
                    group.ShowColorButton = true;
                    group.ShowAnimButton = false;
                }
            }

            foreach (var led in LEDViewModel.GetInstance.DiscoveredDevices)
            {
                if (((SingleDevice)led.Device).Groups.Values.Contains(deviceId))
                {
                    LEDViewModel.GetInstance.ShowColorIcon(led.Device.DeviceId);
                }
            }
        }

        public void ShowAnimIcon(int deviceId)
        {
            foreach (var group in ListGroupDevices)
            {
                if (group.Id == deviceId)
                {
                    group.ShowColorButton = false;
                    group.ShowAnimButton = true;
                }
            }

            foreach (var led in LEDViewModel.GetInstance.DiscoveredDevices)
            {
                if (((SingleDevice)led.Device).Groups.Values.Contains(deviceId))
                {
                    LEDViewModel.GetInstance.ShowAnimIcon(led.Device.DeviceId);
                }
            }
        }

        /// <summary>
        /// Only the group entries are updated; member devices are not changed.
        /// </summary>
        public void ShowPowerState(int deviceId, byte powerMode)
        {
            foreach (var group in ListGroupDevices)
            {
                if (group.Id == deviceId)
                {
                    group.PowerState = powerMode;
                }
            }
        }
    }
}
