/*
 * Process-wide registry of single devices and groups, reached through GetInstance, with each kind
 * kept in its own dictionary keyed by device id. Devices are named from their address when added.
 * Groups get sequential ids from a counter that always moves past the highest id seen. Group
 * membership lives on each SingleDevice, so group-wide operations here walk every registered
 * device and ask BelongToGroup. RemoveAll clears both maps and resets the counters, while
 * ReinitInstance clears only the maps, and the mutex guards just the lookup by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Priravex.BusinessLibrary.Devices
{
    public class DeviceManager
    {
        private Dictionary<int, SingleDevice> m_devices_map = new Dictionary<int, SingleDevice>();
        private Dictionary<int, GroupDevice> m_groups_map = new Dictionary<int, GroupDevice>();

        //will be 1 base on final device address
        private int m_next_device_id = Device.DEVICE_ADDR_BASE + 1;
        private int m_next_group_id = Device.GROUP_ADDR_BASE + 1;

        private string m_device_prefix;

        /// <summary>
        /// Held only around the name search in GetSingleDeviceByName.
        /// </summary>
        private Mutex _mySingleDeviceMutex = new Mutex();

        private static DeviceManager instance;

        private DeviceManager()
        {
            // Default name prefix until SetDevicePrefix replaces it.
            m_device_prefix = "BLA-";
        }

        /// <summary>
        /// Creates the instance on first call; every later call returns the same object.
        /// </summary>
        public static DeviceManager GetInstance()
        {
            if (instance == null)
            {
                instance = new DeviceManager();
            }
            return instance;
        }

        /// <summary>
        /// Unlike RemoveAll, leaves m_next_group_id unchanged, so new groups keep counting from the
        /// previous highest id.
        /// </summary>
        public void ReinitInstance()
        {
            m_devices_map.Clear();
            m_groups_map.Clear();
        }

        public bool AddDevice(ref SingleDevice _device)
        {
            // The name is the prefix plus the lowercase hex of the address offset from
            // DEVICE_ADDR_BASE. For id 0x801A and prefix "BLA-", that gives "BLA-1a".
            string name =  m_device_prefix + (_device.DeviceId - Device.DEVICE_ADDR_BASE).ToString("X").ToLower();
            _device.Name = name;
            _device.LocalName = name;
            // The passed device is renamed even when its id is already registered. In that case
            // the stored device is kept and false is returned.
            if (!m_devices_map.ContainsKey(_device.DeviceId))
            {
                m_devices_map.Add(_device.DeviceId, _device);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when a group with this id already exists; otherwise the new group is named
        /// "Group " plus the decimal id.
        /// </summary>
        public GroupDevice AddGroup(int _id)
        {
            GroupDevice ret = null;
            if(!m_groups_map.ContainsKey(_id))
            {
                var group = new GroupDevice(_id, "Group " + _id);
                AddGroup(group);
                ret = group;
            }

            return ret;
        }

        public void AddGroup(GroupDevice _group)
        {
            // Dictionary.Add throws on a duplicate id, so callers check first, as AddGroup(int)
            // does.
            m_groups_map.Add(_group.DeviceId, _group);
            // Keeps the next free id above every group added. Example: adding groups 1 and 5
            // leaves m_next_group_id at 6, so AddNewGroup then creates "Group 6".
            if(m_next_group_id <= _group.DeviceId)
            {
                m_next_group_id = _group.DeviceId + 1;
            }
        }

        public GroupDevice AddNewGroup()
        {
            return AddGroup(m_next_group_id);
        }

        public Device GetSingleDevice(int _id)
        {
            if(m_devices_map.ContainsKey(_id))
            {
                return m_devices_map[_id];
            }

            return null;
        }

        /// <summary>
        /// Get the device from the map either it's a group or a device
        /// </summary>
        /// <param name="_id"></param>
        /// <returns></returns>
        public Device GetDevice(int _id)
        {
            Device device = null;
            if (m_devices_map.ContainsKey(_id))
            {
                device = m_devices_map[_id];
            }
            else if(m_groups_map.ContainsKey(_id))
            {
                device = m_groups_map[_id];
            }

            return device;
        }


        public SingleDevice GetSingleDeviceByName(string name)
        {

                _mySingleDeviceMutex.WaitOne();

                // When no name matches, Find returns a default pair whose Value is null, so the
                // method returns null.
                var result = m_devices_map.ToList().Find(s => s.Value.Name == name);

                _mySingleDeviceMutex.ReleaseMutex();

                return result.Value;
        }

        /// <summary>
        /// Removes only from the device map; a missing id is ignored.
        /// </summary>
        public void RemoveDevice(int _id)
        {
            m_devices_map.Remove(_id);
        }

        /// <summary>
        /// Returns a new list, so callers may iterate it while the map changes.
        /// </summary>
        public List<SingleDevice> GetDevices()
        {
            return new List<SingleDevice>(m_devices_map.Values);
        }

        public List<GroupDevice> GetGroups()
        {
            return new List<GroupDevice>(m_groups_map.Values);
        }

        /// <summary>
        /// Add a group to a device on the position specified
        /// </summary>
        /// <returns>The new position offset</returns>
        public int AddGroupToDevice(int _device_id, int _index, int _group_id)
        {
            // A result of -1 means nothing was added: the device is unknown, is already in the
            // group, or _index is negative.
            int ret = -1;
            var device = (SingleDevice)GetSingleDevice(_device_id);
            if (device != null && device.BelongToGroup(_group_id))
            {
                return ret;
            }

            // An index of 0 asks for the first free slot rather than slot 0 itself. A positive
            // index is passed to SingleDevice.AddGroup and returned as given.
            if(device != null && _index == 0)
            {
                ret = device.GetFirstGroupSlotAvailableIndex();
                if(ret != -1)
                {
                    device.AddGroup(_group_id, ret);
                }
            }
            else if(device != null && _index > 0)
            {
                ret = _index;
                device.AddGroup(_group_id, _index);
            }
            return ret;
        }

        public void RemoveGroupToDevice(int _device_id, int _group_id)
        {
            var device = (SingleDevice)GetSingleDevice(_device_id);
            if(device != null)
            {
                device.RemoveGroup(_group_id);
            }
        }

        /// <summary>
        /// Remove the specified group. This group will be removed from all device
        /// </summary>
        /// <param name="_id"></param>
        /// <returns>Pair of (DeviceId, Offset)</returns>
        public List<KeyValuePair<int, int>> RemoveGroup(int _id)
        {
            List<KeyValuePair<int, int>> ret = new List<KeyValuePair<int, int>>();
            //remove the group on device first
            foreach (var item in m_devices_map)
            {
                // Each member device drops the group before the map entry is removed, and each
                // returned pair records the slot the group occupied on that device, e.g. (0x8003,
                // 2).
                var device = item.Value;
                if (device.BelongToGroup(_id))
                {
                    int index = device.RemoveGroup(_id);
                    ret.Add(new KeyValuePair<int, int>(device.DeviceId, index));
                }
            }

            //finally remove it from the Group Map
            m_groups_map.Remove(_id);

            return ret;
        }

        public void RemoveAll()
        {
            m_devices_map.Clear();
            m_groups_map.Clear();
            m_next_device_id = Device.DEVICE_ADDR_BASE + 1;
            m_next_group_id = Device.GROUP_ADDR_BASE + 1;
        }

        public void SetGroupPowerMode(int _group_id, byte _mode)
        {
            // Updates only the member devices; the GroupDevice's own PowerState is not changed.
            foreach(var item in m_devices_map)
            {
                var device = item.Value;
                if(device.BelongToGroup(_group_id))
                {
                    device.PowerState = _mode;
                }
            }
        }

        /// <summary>
        /// True as soon as one member device does not support X1; an empty or unknown group gives
        /// false.
        /// </summary>
        public bool GroupContainV2Device(int _group_id)
        {
            bool contain_v2 = false;
            foreach (var item in m_devices_map)
            {
                var device = item.Value;
                if (device.BelongToGroup(_group_id) && !device.SupportX1())
                {
                    contain_v2 = true;
                    break;
                }
            }
            return contain_v2;
        }

        public void SetDevicePrefix(string _device_prefix)
        {
            m_device_prefix = _device_prefix;
        }
    }
}
