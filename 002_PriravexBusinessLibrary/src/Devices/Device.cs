/*
 * Abstract base for both individual devices and groups. It holds an id, a display name and a local
 * name, a raw power byte, the current lighting Effect, a version number and two schedules. The
 * special-day schedule is a list of MAX_SPECIAL_DAYS slots in which a null entry is a free slot,
 * and each stored SpecialDay records its own slot in Index. The weekly schedule is a fixed array
 * of NB_WEEKLY_GROUP TimeRangePriravex entries, where null also means unset. Subclasses decide X1
 * support and whether the device can join a group.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Priravex.BusinessLibrary.Devices
{
    public abstract class Device
    {
        public static int GROUP_ADDR_BASE = 0x0000; //first group has address 1
        public static int DEVICE_ADDR_BASE = 0x8000; //first device has address 1 = 0x8001;
        public static int DEVICE_ID_UNKNOWN = 0x10000; //65536 i.e Unknown device
        public static int MAX_SPECIAL_DAYS = 16;
		public static int NB_WEEKLY_GROUP = 7;

        private int m_DeviceId;

        private int m_uuidHash;

        private string m_Name;
        private byte m_power_state;

        /// <summary>
        /// List of special days, only used by single device
        /// Group won't set these lists
        /// The list can contain null entries to indicate unset entries
        /// It's also possible that the list is empty or smaller than MAX_SPECIAL_DAYS
        /// </summary>
        private List<SpecialDay> m_special_days = new List<SpecialDay>();
        /// <summary>
        /// Slots start null. GetTimeRange checks the id's range, but SetWeeklyTimeRange does not.
        /// </summary>
        private TimeRangePriravex[] m_weekly_time = new TimeRangePriravex[NB_WEEKLY_GROUP];
        private Effect m_current_fx = new Effect();

        protected int m_version;

        private string m_localName;

        /// <summary>
        /// Pre-fills the special-day list with MAX_SPECIAL_DAYS null slots, so the index-based
        /// methods below can address slots 0 to 15 directly. LocalName starts equal to Name.
        /// </summary>
        public Device(int deviceId, string name)
        {
            m_DeviceId = deviceId;
            m_Name = name;
            m_localName = name;
            StatusReceived = false;
            for (byte i = 0; i < MAX_SPECIAL_DAYS; i++)
            {
                m_special_days.Add(null);
            }
        }

        /// <summary>
        /// Copies only the id and name. The special-day list stays empty instead of holding null
        /// slots, LocalName stays null and StatusReceived stays false.
        /// </summary>
        public Device(Device other)
        {
            m_DeviceId = other.m_DeviceId;
            m_Name = other.m_Name;
        }

        /// <summary>
        /// Like the copy constructor, overwrites only the id and name and leaves schedules, effect
        /// and power state as they were.
        /// </summary>
        public void Copy(Device other)
        {
            m_DeviceId = other.m_DeviceId;
            m_Name = other.m_Name;
        }

        public abstract bool SupportX1();

        public virtual bool IsGroupable()
        {
            return false;
        }

       public string Name
       {
           get { return m_Name; }
           set { m_Name = value; }
       }

        public string LocalName
        {
            get { return m_localName; }
            set { m_localName = value; }
        }

        public int DeviceId
        {
            get { return m_DeviceId; }
            set { m_DeviceId = value; }
        }

        public int UuidHash
        {
            get { return m_uuidHash; }
            set { m_uuidHash = value; }
        }

        public byte PowerState
        {
            get { return m_power_state; }
            set { m_power_state = value; }
        }

		public bool GetPowered()
		{
			// True only for the raw values 0x01 and 0x03; 0x00, 0x02 and every other value read as
			// unpowered.
			return m_power_state == (byte)0x01 || m_power_state == (byte)0x03;
		}

        public Effect CurrentFX
        {
            get { return m_current_fx; }
            set { m_current_fx = value; }
        }

        public List<SpecialDay> SpecialDays
        {
            get { return m_special_days; }
            set { m_special_days = value; }
        }

        public TimeRangePriravex[] WeeklyTimeRangePriravex
        {
            get { return m_weekly_time; }
            set { m_weekly_time = value; }
        }

        /// <summary>
        /// Scans from slot 0, stores the day in the first null slot and writes that slot number
        /// into day.Index. When all MAX_SPECIAL_DAYS slots are taken, the day is not stored and no
        /// error is raised. Example: slots 0 and 1 are used and slot 2 is null, so the day gets
        /// Index 2.
        /// </summary>
        public void AddSpecialDay(SpecialDay day)
        {
            bool add = true;
            int index = 0;
            while (index < MAX_SPECIAL_DAYS && add)
            {
                if (m_special_days[index] == null)
                {
                    day.Index = ((byte)index);
                    m_special_days[index] = day;
                    add = false;
                }
                else
                {
                    index++;
                }
            }
        }

        /// <summary>
        /// Overwrites whatever occupies the slot. Out-of-range indexes and a null day are ignored
        /// without error.
        /// </summary>
        public void AddSpecialDay(SpecialDay day, int index)
        {
            if (index >= 0 && index < MAX_SPECIAL_DAYS && day != null)
            {
                day.Index = ((byte)index);
                m_special_days[index] = day;
            }
        }

        /// <summary>
        /// Sets the slot to null rather than removing it, so later days keep their positions and
        /// Index values.
        /// </summary>
        public void RemoveSpecialDay(int index)
        {
            if (index < m_special_days.Count)
            {
                m_special_days[index] = null;
            }
        }

        /// <summary>
        /// Restores the MAX_SPECIAL_DAYS null slots that the main constructor creates, so
        /// slot-based calls keep working after a clear.
        /// </summary>
        public void ClearAllSpecialDays()
        {
            m_special_days.Clear();
            for (byte i = 0; i < MAX_SPECIAL_DAYS; i++)
            {
                m_special_days.Add(null);
            }
        }

        /// <summary>
        /// id must be 0 to NB_WEEKLY_GROUP - 1; any other value makes the array access throw.
        /// </summary>
        public void SetWeeklyTimeRange(int id, TimeRangePriravex time)
        {
            m_weekly_time[id] = time;
        }

        public TimeRangePriravex GetTimeRange(int id)
        {
            // Out-of-range ids return null, the same result as an unset slot.
            if (id >= NB_WEEKLY_GROUP || id < 0)
            {
                return null;
            }
            return m_weekly_time[id];
        }

        /// <summary>
        /// Only changes the first time range of an existing day; a null slot is left empty.
        /// </summary>
        public void SetSpecialDayTimeRange(int id, TimeRangePriravex time)
        {
            if (id < MAX_SPECIAL_DAYS)
            {
                SpecialDay day = m_special_days[id];
                if (day != null)
                {
                    day.TimeRangePriravexH1 = time;
                }
            }
        }

        /// <summary>
        /// Returns true when every weekly slot is null or all-zero. The local flag actually records
        /// that a non-empty entry was found, hence the negation on return.
        /// </summary>
        public bool ListWeeklyTimeRangesIsEmpty()
        {
            bool list_empty = false;
            foreach (var item in m_weekly_time)
            {
                if (item != null && !item.IsZero())
                {
                    list_empty = true;
                }
            }
            return !list_empty;
        }

        /// <summary>
        /// True when every special-day slot is null, and also when the list itself is empty.
        /// </summary>
        public bool ListSpecialDaysIsEmpty()
        {
            bool list_empty = false;
            foreach (var item in m_special_days)
            {
                if (item != null)
                {
                    list_empty = true;
                }
            }
            return !list_empty;
        }

        public void ClearWeeklyTimeRanges()
        {
            // Resets all seven slots; the literal 7 matches NB_WEEKLY_GROUP.
            for (int i = 0; i < 7; i++)
            {
                m_weekly_time[i] = null;
            }
        }

        public int Version
        {
            get { return m_version; }
            set { m_version = value; }
        }

        /// <summary>
        /// Starts false in the main constructor.
        /// </summary>
        public bool StatusReceived
        {
            get;
            set;
        }
    }
}
