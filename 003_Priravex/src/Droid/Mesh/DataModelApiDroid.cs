using System;
using Xamarin.Forms;
using Priravex.BusinessLibrary.Devices;
using Priravex.BusinessLibrary.Mesh;
using Priravex.BusinessLibrary.Mesh.Events;

[assembly: Dependency(typeof(Priravex.Droid.Mesh.DataModelApiDroid))]

namespace Priravex.Droid.Mesh
{
    /// <summary>
    /// Hands vendor data to the mesh, and raises each reply that StatusHandler passes in with the
    /// lamp DeviceManager holds for the id (null for a lamp it does not hold). Data keeps its type
    /// byte.
    /// </summary>
    public class DataModelApiDroid : IDataModelApi
    {
        private static DataModelApiDroid instance = null;

        /// <summary>
        /// Lazily creates the shared instance; the constructor also stores itself, so the last
        /// instance created, the one DependencyService keeps, is the one GetInstance returns.
        /// </summary>
        public static DataModelApiDroid GetInstance()
        {
            if (instance == null)
            {
                instance = new DataModelApiDroid();
            }
            return instance;
        }

        public event EventHandler<DeviceConnectedToMeshDicoveredEventArgs> onDiscoveredDevice = delegate { };

        public event EventHandler<GroupDiscoveredEventArgs> onDiscoveredGroup = delegate { };

        public event EventHandler<MessageTransparentResponseEventArgs> onWeeklyTimeRangeResponse = delegate { };

        public event EventHandler<MessageTransparentResponseEventArgs> onSpecialDayTimeRangeResponse = delegate { };

        public event EventHandler<MessageTransparentResponseEventArgs> onSpecialDayResponse = delegate { };

        public event EventHandler<MessageTransparentResponseEventArgs> onCurrentFxResponse = delegate { };

        public event EventHandler<MessageTransparentResponseEventArgs> onStatusResponse = delegate { };

        public event EventHandler<MessageTransparentResponseEventArgs> onDateTimeResponse = delegate { };

        public event EventHandler<MessageTransparentResponseEventArgs> onStoredEffectResponse = delegate { };

        public DataModelApiDroid()
        {
            instance = this;
        }

        public int SendData(int deviceId, byte[] data, bool acknowledged)
        {
            return Com.Csr.Mesh.DataModelApi.SendData(deviceId, data, acknowledged);
        }

        private MessageTransparentResponseEventArgs Response(int id, byte[] data)
        {
            return new MessageTransparentResponseEventArgs((SingleDevice)DeviceManager.GetInstance().GetSingleDevice(id), data);
        }

        public void StatusResponse(int id, byte[] data)
        {
            onStatusResponse(this, Response(id, data));
        }

        public void CurrentFxResponse(int id, byte[] data)
        {
            onCurrentFxResponse(this, Response(id, data));
        }

        public void DateTimeResponse(int id, byte[] data)
        {
            onDateTimeResponse(this, Response(id, data));
        }

        /// <summary>
        /// IDataModelApi has no event for the weekdays reply, so it goes no further.
        /// </summary>
        public void WeeklyDaysResponse(int id, byte[] data)
        {
        }

        public void SpecialDayRequestResponse(int id, byte[] data)
        {
            onSpecialDayResponse(this, Response(id, data));
        }

        public void WeeklyTimeRangeRequestResponse(int id, byte[] data)
        {
            onWeeklyTimeRangeResponse(this, Response(id, data));
        }

        public void SpecialDayTimeRangeRequestResponse(int id, byte[] data)
        {
            onSpecialDayTimeRangeResponse(this, Response(id, data));
        }

        public void StoredEffectResponse(int id, byte[] data)
        {
            onStoredEffectResponse(this, Response(id, data));
        }

        /// <summary>
        /// The group goes out unregistered: GroupManagerViewModel registers it through
        /// DeviceManager.AddGroup, which refuses an id it already holds.
        /// </summary>
        public void DiscoveredGroup(int id, byte group, int slot)
        {
            onDiscoveredGroup(this, new GroupDiscoveredEventArgs(new GroupDevice(group, "Group " + group), (SingleDevice)DeviceManager.GetInstance().GetSingleDevice(id), slot));
        }

        /// <summary>
        /// A lamp heard for the first time is created here and registered by the subscribers through
        /// DeviceManager.AddDevice, which refuses an id it already holds.
        /// </summary>
        public void DiscoveredDeviceConnectedToMesh(int id)
        {
            SingleDevice device = (SingleDevice)DeviceManager.GetInstance().GetSingleDevice(id) ?? new SingleDevice(id, string.Empty);
            onDiscoveredDevice(this, new DeviceConnectedToMeshDicoveredEventArgs(device));
        }
    }
}
