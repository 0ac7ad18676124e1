using System;
using System.Collections.Generic;
using System.Linq;

namespace Priravex.BusinessLibrary.Devices
{
    /// <summary>
    /// Physical device; a device can be in up to MAX_GROUPS groups, each held in a numbered slot.
    /// </summary>
    public class SingleDevice : Device
    {
        public enum Type
        {
            V2 = 0x00,
            X1 = 0x01,
        };
        public static int MAX_GROUPS = 4;

        /// <summary>
        /// List of groups the device belongs to. Key is the position and the
        /// value is the group id
        /// </summary>
        private Dictionary<int, int> m_groups = new Dictionary<int, int>();
        private Type m_type = Type.X1;
        private byte m_major_version;
        private byte m_minor_version;

        public Dictionary<int, int> Groups
        {
            get { return m_groups; }
            set { m_groups = value; }
        }

        public Type TypeDevice
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public SingleDevice(int deviceId, string name) : base(deviceId, name)
        {
        }

        public SingleDevice(Device other)
            : base(other)
        {
        }

        /// <summary>
        /// Ignored when the group is already present or the slot is MAX_GROUPS or above. Throws
        /// when the slot is already used; negative slots are accepted.
        /// </summary>
        public void AddGroup(int id, int index)
        {
            if (!m_groups.ContainsValue(id) && index < MAX_GROUPS)
            {
                m_groups.Add(index, id);
            }
        }

        /// <summary>
        /// Remove the group and return the position offset is was removed from
        /// If it was not found the method return -1
        /// </summary>
        /// <param name="id">The id of the group</param>
        /// <returns>Position Offset</returns>
        public int RemoveGroup(int id)
        {
            int ret = -1;
            if(m_groups.ContainsValue(id))
            {
                //get the offset
                foreach (var item in m_groups)
                {
                    if(item.Value == id)
                    {
                        ret = item.Key;
                    }
                }
            }

            if(m_groups.ContainsValue(id))
            {
                m_groups.Remove(ret);
            }

            return ret;
        }

        public void ClearGroups()
        {
            m_groups.Clear();
        }

        public bool BelongToGroup(int id)
        {
            return m_groups.ContainsValue(id);
        }

        /// <summary>
        /// A device with all slots full counts as groupable only when its first key is a real slot
        /// from 0 to MAX_GROUPS - 1.
        /// </summary>
        public override bool IsGroupable()
        {
            bool isGroupable = false;
            if(m_groups.Count < MAX_GROUPS)
            {
                isGroupable = true;
            }
            else if(m_groups.Count == MAX_GROUPS)
            {
                //we need to test if only the first one is set to 0xFF or -1 that mean this is I/O 2.0 device that have been added has group by error
                var key = m_groups.First().Key;
                isGroupable = key < MAX_GROUPS && key != -1;
            }

            return isGroupable;
        }

        public override bool SupportX1()
        {
            return m_type == Type.X1;
        }

        /// <summary>
        /// Returns the lowest free slot, e.g. for keys {0,1,3} it returns 2. When all slots are
        /// full it returns the first key, or -1 when that key is not below MAX_GROUPS.
        /// </summary>
        public int GetFirstGroupSlotAvailableIndex()
        {
            int ret = -1;
            if(m_groups.Count < MAX_GROUPS)
            {
                var orderedGroups = m_groups.OrderBy(pair => pair.Key);
                int indexTest = 0;
                foreach(var item in orderedGroups)
                {
                    if(indexTest != item.Key)
                    {
                        ret = indexTest;
                        break;
                    }
                    indexTest++;
                }
                if(ret == -1)
                {
                    ret = m_groups.Count;
                }
            }
            else
            {
                ret = m_groups.First().Key;
            }

            return ret < MAX_GROUPS ? ret : -1;
        }

        /// <summary>
        /// Version mirrors only the minor number.
        /// </summary>
        public void SetVersion(byte major, byte minor)
        {
            m_major_version = major;
            m_minor_version = minor;
            Version = minor;
        }

        public byte MinorVersion
        {
            get { return m_minor_version; }
            set { m_minor_version = value; }
        }

        public byte MajorVersion
        {
            get { return m_major_version; }
            set { m_major_version = value; }
        }
    }
}
