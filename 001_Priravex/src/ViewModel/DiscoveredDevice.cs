/*
 * Holds one device seen during a mesh scan, for display in the free-device list. Its ScanInfo
 * carries the raw scan values. The Rssi, TTL and ShortName setters write into ScanInfo as well as
 * into the displayed fields, so ScanInfo must exist before those setters run. FreeDevicesViewModel
 * creates these entries, updates their ScanInfo fields directly on repeat sightings, and sets
 * ShortName and progress.
 */
using Priravex.BusinessLibrary.Devices;
using Xamarin.Forms;

namespace Priravex.ViewModel
{
    public class DiscoveredDevice : BaseViewModel
    {
        private string _uuid;
        private string _rssi;
        private int _deviceHash;
        private int _ttl;

        public ScanInfo ScanInfo
        {
            get;
            set;
        }

        private string _shortName;

        private bool _progressBarVisibility;
        private double _progress;

        public string Uuid
        {
            get
            {
                return _uuid;
            }

            set
            {
                _uuid = value;
                RaisePropertyChanged();
            }
        }
        public string Rssi
        {
            get
            {
                return _rssi;
            }

            set
            {
                // The value must be integer text, since int.Parse throws otherwise. The stored
                // display string adds the unit, so -67 shows as "-67dBm".
                ScanInfo.m_rssi = int.Parse(value);
                _rssi = value + "dBm";
                RaisePropertyChanged();
            }
        }
        public int DeviceHash
        {
            get
            {
                return _deviceHash;
            }

            set
            {
                _deviceHash = value;
                RaisePropertyChanged();
            }
        }
        public int TTL
        {
            get
            {
                return _ttl;
            }

            set
            {
                ScanInfo.m_ttl = value;
                _ttl = value;
                RaisePropertyChanged();
            }
        }
        public string ShortName
        {
            get
            {
                return _shortName;
            }

            set
            {
                ScanInfo.m_appearance.SetShortName(value);
                _shortName = value;
                RaisePropertyChanged();
            }
        }

        public bool ProgressBarVisibility
        {
            get
            {
                return _progressBarVisibility;
            }

            set
            {
                _progressBarVisibility = value;
                RaisePropertyChanged();
            }
        }

        public double Progress
        {
            get
            {
                return _progress;
            }

            set
            {
                _progress = value;
                RaisePropertyChanged();
            }
        }

        public DiscoveredDevice(string uuid, int rssi, int deviceHash, int ttl)
        {
            // ScanInfo gets the upper-cased uuid, while Uuid keeps the text as given. It is
            // created first because the setters below write into it.
            ScanInfo = new ScanInfo(uuid.ToUpper(), rssi, deviceHash, ttl);
            this.Uuid = uuid;
            Rssi = rssi.ToString();
            TTL = ttl;
            this.DeviceHash = deviceHash;
            // Placeholder until an appearance event supplies a real short name. "?" is shorter
            // than three characters, so it never passes the name filter in FreeDevicesViewModel.
            ShortName = "?";
            ProgressBarVisibility = false;
        }
    }
}
