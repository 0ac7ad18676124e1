/*
 * Drives the list of devices that can be joined to the mesh, fed by four IMeshModelApi events.
 * Scan results collect in a private list keyed by uuid. Appearance events give entries their short
 * name and copy those whose name starts with "BLA" into AppearedDevices, which is the list the
 * view shows. Association progress updates the matching entry's bar, and a finished association
 * removes the entry. In auto mode it also starts associating the next entry, so the list is worked
 * through one device at a time.
 */
using Priravex.BusinessLibrary.Devices;
using Priravex.BusinessLibrary.Mesh;
using Priravex.BusinessLibrary.Mesh.Events;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Priravex.ViewModel
{
    public class FreeDevicesViewModel: BaseViewModel
    {
        /// <summary>
        /// Entries are the same DiscoveredDevice objects held in _discoveredDevices, so changes
        /// made through either list show in both.
        /// </summary>
        private ObservableCollection<DiscoveredDevice> _appearedDevices;

        private bool _isSpinnerVisible;
        private bool _inProgress;
        private bool isAuto;
        private bool autoButtonEnabled;

        public ObservableCollection<DiscoveredDevice> AppearedDevices
        {
            get
            {
                return _appearedDevices;
            }
            set
            {
                _appearedDevices = value;
                RaisePropertyChanged();
            }
        }

        public bool IsSpinnerVisible
        {
            get
            {
                return _isSpinnerVisible;
            }
            set
            {
                _isSpinnerVisible = value;
                RaisePropertyChanged();
            }
        }

        public bool InProgress
        {
            get
            {
                return _inProgress;
            }
            set
            {
                _inProgress = value;
                RaisePropertyChanged();
            }
        }

        public bool IsAuto
        {
            set
            {
                isAuto = value;
                // Turning auto mode off re-enables the auto button; turning it on leaves the
                // button as it was.
                if (!isAuto)
                {
                    AutoButtonEnabled = true;
                }
                RaisePropertyChanged();
            }
            get
            {
                return this.isAuto;
            }
        }

        public bool AutoButtonEnabled
        {
            set
            {
                autoButtonEnabled = value;
                RaisePropertyChanged();
            }
            get
            {
                return autoButtonEnabled;
            }
        }


        /// <summary>
        /// Every device reported by the scan, including those not yet shown; AppearedDevices holds
        /// a filtered subset of these same objects.
        /// </summary>
        private ObservableCollection<DiscoveredDevice> _discoveredDevices;

        public FreeDevicesViewModel()
        {
            _discoveredDevices = new ObservableCollection<DiscoveredDevice>();
            AppearedDevices = new ObservableCollection<DiscoveredDevice>();
            // Each handler is removed before it is added, so this instance's handler is attached
            // to each event only once.
            DependencyService.Get<IMeshModelApi>().onDiscoverNewDevice -= onDiscoverNewDevice;
            DependencyService.Get<IMeshModelApi>().onDiscoverNewDevice += onDiscoverNewDevice;
            DependencyService.Get<IMeshModelApi>().onAssociateDevice -= onAssociateDevice;
            DependencyService.Get<IMeshModelApi>().onAssociateDevice += onAssociateDevice;
            DependencyService.Get<IMeshModelApi>().onDiscoverAppearedDevice -= onDeviceAppearance;
            DependencyService.Get<IMeshModelApi>().onDiscoverAppearedDevice += onDeviceAppearance;
            DependencyService.Get<IMeshModelApi>().onAssociatingUpdate -= onAssociatingUpdate;
            DependencyService.Get<IMeshModelApi>().onAssociatingUpdate += onAssociatingUpdate;
            // The spinner stays until the first qualifying device appears, and the auto button
            // stays disabled until then.
            IsSpinnerVisible = true;
            AutoButtonEnabled = false;
        }
        private void onDiscoverNewDevice(object sender, DeviceDiscoveredEventArgs e)
        {
            bool found = false;
            for (int i = 0; i < _discoveredDevices.Count; i++)
            {
                // Uuids are compared ignoring case, since ScanInfo holds the upper-cased form. A
                // repeat sighting only refreshes signal strength and TTL inside ScanInfo; the Rssi
                // and TTL display properties keep their first values.
                if (_discoveredDevices[i].ScanInfo.m_uuid.Equals(e.Uuid, StringComparison.OrdinalIgnoreCase))
                {
                    _discoveredDevices[i].ScanInfo.m_rssi = e.Rssi;
                    _discoveredDevices[i].ScanInfo.m_ttl = e.TTL;
                    _discoveredDevices[i].ScanInfo.Updated();
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                _discoveredDevices.Add(new DiscoveredDevice(e.Uuid, e.Rssi, e.UuidHash, e.TTL));
            }
        }

        /// <summary>
        /// Called when a device finishes association. It finds the entry by hash, hides its
        /// progress bar and removes it from AppearedDevices.
        /// </summary>
        private void onAssociateDevice(object sender, DeviceAssociatedEventArgs args)
        {
            // If no entry matches the hash, found stays -1 and no entry is removed.
            int found = -1;
            for (int i = 0; i < AppearedDevices.Count; i++)
            {
                if (AppearedDevices[i].DeviceHash == args.DeviceHash)
                {
                    AppearedDevices[i].ProgressBarVisibility = false;
                    found = i;
                    break;
                }
            }
            if (IsAuto)
            {
                if (AppearedDevices.Count > 0)
                {
                    // The next candidate is the entry after the finished one, read before removal
                    // so the index still matches. When the finished device was not in the list,
                    // found is -1 and the first entry is picked. Example: with [A, B, C] and A
                    // finished, found is 0, B is started, and A is removed, leaving [B, C].
                    var nextDevice = (found + 1) < AppearedDevices.Count ? AppearedDevices[found + 1] : null;
                    // An entry whose bar is already visible counts as associating and is not
                    // started again.
                    if (nextDevice != null && !nextDevice.ProgressBarVisibility)
                    {
                        nextDevice.ProgressBarVisibility = true;
                        nextDevice.Progress = 0;

                        DependencyService.Get<IMeshModelApi>().AssociateDevice(nextDevice.DeviceHash, 0, false,
                                            nextDevice.ShortName);
                    }

                    InProgress = false;
                    //Remove Device from FreeDevicesList
                    if (found >= 0)
                        AppearedDevices.RemoveAt(found);

                    if (AppearedDevices.Count == 0)
                    {
                        // Order matters here: turning IsAuto off sets AutoButtonEnabled true, so
                        // the button is disabled again right after.
                        IsAuto = false;
                        AutoButtonEnabled = false;
                    }
                }
            }
            else
            {
                InProgress = false;
                //Remove Device from FreeDevicesList
                if (found >= 0)
                    AppearedDevices.RemoveAt(found);
            }
        }

        private void onAssociatingUpdate(object sender, DeviceAssociatingUpdateEventArgs args)
        {
            for (int i = 0; i < AppearedDevices.Count; i++)
            {
                if (AppearedDevices[i].DeviceHash == args.DeviceHash)
                {
                    AppearedDevices[i].ProgressBarVisibility = true;
                    // Progress is a fraction from 0 to 1; for example, 3 of 12 steps gives 0.25.
                    // Every entry with the matching hash is updated, not just the first.
                    AppearedDevices[i].Progress = (double)args.StepsCompleted / (double)args.TotalSteps;
                }
            }
        }

        private void onDeviceAppearance(object sender, DeviceAppearedEventArgs args)
        {
            for (int i = 0; i < _discoveredDevices.Count; i++)
            {
                // Appearance events match scan entries by hash, not by uuid.
                if (args.UuidHash == _discoveredDevices[i].DeviceHash)
                {
                    _discoveredDevices[i].ShortName = args.ShortName;

                    bool found = false;
                    foreach (DiscoveredDevice appearedDevice in AppearedDevices)
                    {
                        if (appearedDevice.DeviceHash == args.UuidHash)
                        {
                            found = true;
                        }
                    }

                    // Lists only names of at least three characters whose first three are exactly
                    // "BLA" (case-sensitive), and each hash only once. "BLA-12" passes, while
                    // "xBLA" and the initial "?" do not.
                    if (!found && _discoveredDevices[i].ShortName.Length >= 3 && _discoveredDevices[i].ShortName.Substring(0, 3).Contains("BLA"))
                    {
                        AppearedDevices.Add(_discoveredDevices[i]);
                        AutoButtonEnabled = true;
                        IsSpinnerVisible = false;
                    }
                }
            }
        }
    }
}
