/*
 * List item for one associated device, whose display name carries the firmware version after the
 * given name.
 */
using Priravex.BusinessLibrary.Devices;

namespace Priravex.ViewModel
{
	public class AssociatedDeviceViewModel : BaseViewModel
	{
		int _minorVersion;
		int _majorVersion;
		string _name;
		int _deviceId;
		Device device;

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
				RaisePropertyChanged();
			}
		}

		public int DeviceId
		{
			get
			{
				return _deviceId;
			}
			set
			{
				_deviceId = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Unlike Name and DeviceId, setting Device raises no change notification.
		/// </summary>
		public Device Device
		{
			get
			{
				return device;
			}
			set
			{
				device = value;
			}
		}

		public AssociatedDeviceViewModel(string name, int deviceId, Device device, int majorVersion, int minorVersion)
		{
			Name = name;
			DeviceId = deviceId;
			Device = device;
			_majorVersion = majorVersion;
			_minorVersion = minorVersion;

			// Example: name "Hall", major 1, minor 12 gives "Hall - firmware 001.012"; major and
			// minor both 0 give "Hall - firmware --.--". Each += goes through the setter and
			// raises PropertyChanged.
			Name += " - firmware ";
			if (_minorVersion != 0 || _majorVersion != 0)
				Name += string.Format("{0:D3}" + "." + "{1:D3}", _majorVersion, _minorVersion);
			else
				Name += "--" + "." + "--";
		}
	}
}
