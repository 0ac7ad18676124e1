/*
 * Defines the EventArgs payloads for mesh device events: discovery, appearance, association
 * progress and completion, connection to the mesh, group discovery and transparent data responses.
 * Each class stores its constructor arguments in public settable properties.
 * GroupDiscoveredEventArgs is the only one that does more, copying the device's Version onto the
 * group it is given.
 */
using System;

using Priravex.BusinessLibrary.Devices;

namespace Priravex.BusinessLibrary.Mesh.Events
{
    public class DeviceAppearedEventArgs : EventArgs
    {
        public int  UuidHash { get; set; }
        public byte[] Appearance { get; set; }
        public string ShortName { get; set; }

        public DeviceAppearedEventArgs(int uuidHash, byte [] appearance, string shortName)
        {
            this.UuidHash = uuidHash;
            this.Appearance = appearance;
            this.ShortName = shortName;
        }
    }

    public class DeviceAssociatedEventArgs: EventArgs
	{
        public int DeviceId { get; set; }
        public int DeviceHash { get; set; }

		public DeviceAssociatedEventArgs(int deviceId, int deviceHash)
		{
			this.DeviceId = deviceId;
			this.DeviceHash = deviceHash;
		}
	
	}

    /// <summary>
    /// StepsCompleted and TotalSteps are stored unchecked, so code turning them into a fraction
    /// must handle a TotalSteps of zero.
    /// </summary>
    public class DeviceAssociatingUpdateEventArgs : EventArgs
    {
        public int DeviceHash { get; set; }
		public int StepsCompleted { get; set; }
		public int TotalSteps { get; set; }

        public DeviceAssociatingUpdateEventArgs(int deviceHash, int stepsCompleted, int totalSteps)
		{
			this.DeviceHash = deviceHash;
			this.StepsCompleted = stepsCompleted;
			this.TotalSteps = totalSteps;
		}	
	}

    public class DeviceDiscoveredEventArgs : EventArgs
    {
        public int Rssi { get; set; }
        public string Uuid { get; set; }
        public int TTL { get; set; }
        public int UuidHash { get; set; }

        public DeviceDiscoveredEventArgs(string uuid, int uuidHash, int rssi, int ttl)
        {
            this.Uuid = uuid;
            this.UuidHash = uuidHash;
            this.Rssi = rssi;
            this.TTL = ttl;
        }
    }

    public class MessageTransparentResponseEventArgs : EventArgs
    {
        public SingleDevice Device { get; set; }
        /// <summary>
        /// Holds the caller's array itself rather than a copy.
        /// </summary>
        public byte[] Data { get; set; }
        
        public MessageTransparentResponseEventArgs (SingleDevice device, byte[] data)
		{
			this.Device = device;
            this.Data = data;
        }
	}

    public class DeviceConnectedToMeshDicoveredEventArgs : EventArgs
    {
        public Device Device { get; set; }

        public DeviceConnectedToMeshDicoveredEventArgs(Device device)
        {
            this.Device = device;
        }
    }

    public class GroupDiscoveredEventArgs : EventArgs
    {
        public GroupDevice Group { get; set; }
        public SingleDevice Device { get; set; }
        public int Index { get; set; }
        public GroupDiscoveredEventArgs(GroupDevice group, SingleDevice device, int index)
        {
            Device = device;
            Group = group;
            // The copy runs only when both arguments are non-null. It changes the passed
            // GroupDevice in place, so every holder of that object sees the device's Version; with
            // a null argument the group keeps its own.
            if ( group != null && device != null )
                group.Version = device.Version;
            Index = index;
        }
    }
}
