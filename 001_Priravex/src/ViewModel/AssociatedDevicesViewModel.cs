/*
 * Builds the list of devices reported by the data model's discovery event, attaching local names
 * read from devices.xml in local storage. The constructor subscribes to discovery and loads the
 * name map synchronously. A discovered device not yet listed is registered with DeviceManager when
 * it is unknown there, then wrapped in an AssociatedDeviceViewModel. Dispose removes the handler.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Priravex.BusinessLibrary.Devices;
using Priravex.BusinessLibrary.Mesh;
using Priravex.BusinessLibrary.Mesh.Events;
using PCLStorage;
using Xamarin.Forms;

namespace Priravex.ViewModel
{
	public class AssociatedDevicesViewModel : BaseViewModel
	{
		ObservableCollection<AssociatedDeviceViewModel> _associatedDevices;
		bool _isSpinnerVisible;
		bool _autoButtonDissociateEnabled;

		/// <summary>
		/// Maps a device's Name to its local name; stays empty when devices.xml is absent or cannot
		/// be parsed.
		/// </summary>
		Dictionary<string, string> _deviceNames = new Dictionary<string, string>();

		public ObservableCollection<AssociatedDeviceViewModel> AssociatedDevices
		{
			get
			{
				return _associatedDevices;
			}
			set
			{
				_associatedDevices = value;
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

		public bool AutoButtonDissociateEnabled
		{
			get 
			{
				// Computed from the list size, so it is true once at least one device is listed.
				return AssociatedDevices.Count > 0;
			}
			set
			{
				_autoButtonDissociateEnabled = value;
				RaisePropertyChanged();
			}
		}



		public AssociatedDevicesViewModel()
		{
			AssociatedDevices = new ObservableCollection<AssociatedDeviceViewModel>();

			DependencyService.Get<IDataModelApi>().onDiscoveredDevice += onNewAppearance;

			IsSpinnerVisible = true;

			// Load local names from xml
			var rootFolder = FileSystem.Current.LocalStorage;

			// Result blocks the constructor until each async file call completes.
			var checkExists = rootFolder.CheckExistsAsync("devices.xml").Result;
			var xml = "";

			if (checkExists == ExistenceCheckResult.FileExists)
			{
				var file = rootFolder.GetFileAsync("devices.xml").Result;
				xml = file.ReadAllTextAsync().Result;

				XElement parsedData = null;

				try
				{
					parsedData = XElement.Parse(xml);
				}
				catch (System.Exception e)
				{
					// An unparsable file is deleted without awaiting, and the constructor returns
					// with the name map still empty.
					file.DeleteAsync();
					return;
				}
				// Each XmlItem element gives one name-to-value pair; a repeated or missing name
				// attribute makes ToDictionary throw.
				_deviceNames = (from x in parsedData.Descendants("XmlItem")
					select new
					{
						Name = (string)x.Attribute("name"),
						Value = (string)x.Attribute("value")
					}).ToDictionary(x => x.Name, x => x.Value);
			}
		}

		void onNewAppearance(object sender, DeviceConnectedToMeshDicoveredEventArgs args)
		{
			bool contains = false;

			// The first discovery event hides the spinner.
			IsSpinnerVisible = false;

			// Devices are matched by DeviceId, so repeated events for one device add one row only.
			for (var i = 0; i < AssociatedDevices.Count; i++)
			{
				if (AssociatedDevices[i].DeviceId == args.Device.DeviceId)
				{
					contains = true;
					break;
				}
			}

			if (!contains)
			{
				// A device DeviceManager already holds keeps its LocalName; only a newly added
				// device takes a name from the map, looked up by its Name.
				SingleDevice singleDevice = (SingleDevice)DeviceManager.GetInstance().GetSingleDevice(args.Device.DeviceId);
				{
					if (singleDevice == null)
					{
						singleDevice = args.Device as SingleDevice;
						DeviceManager.GetInstance().AddDevice(ref singleDevice);

						if (_deviceNames.ContainsKey(singleDevice.Name))
						{
							singleDevice.LocalName = _deviceNames[singleDevice.Name];
						}
					}
				}

				AssociatedDevices.Add(new AssociatedDeviceViewModel(singleDevice.LocalName, singleDevice.DeviceId, singleDevice, singleDevice.MajorVersion, singleDevice.MinorVersion));
			}
		}

		public override void Dispose()
		{
			// The handler stays attached to the data model until Dispose is called.
			DependencyService.Get<IDataModelApi>().onDiscoveredDevice -= onNewAppearance;

			base.Dispose();
		}
	}
}
