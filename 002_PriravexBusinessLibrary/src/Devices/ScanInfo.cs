/*
 * Holds one scan result (uuid, signal strength, uuid hash, TTL and appearance) with a stopwatch
 * that ages it. The entry counts as valid for 15 seconds after creation or after the last Updated
 * call. Sorting compares TTL first, then signal strength.
 */
using System;

using System.Diagnostics;

namespace Priravex.BusinessLibrary.Devices
{
    public class ScanInfo : IComparable<ScanInfo>
    {
        private static long TIME_SCAN_INFO_VALID_MS = 15000;
        public string m_uuid;
        public int m_rssi;
        public int m_uuidHash;
        public int m_ttl;
        public Stopwatch m_timeStamp = new Stopwatch();
        public Appearance m_appearance;
        public int ProgressValue;
    
        public ScanInfo(string _uuid, int _rssi, int _uuidHash, int _ttl)
        {
            m_uuid = _uuid;
            m_rssi = _rssi;
            m_uuidHash = _uuidHash;
            m_ttl = _ttl;
            Updated();
            m_appearance = new Appearance(null, "?");
        }

        /// <summary>
        /// Restarts the age from zero; call it each time the same device is seen again.
        /// </summary>
        public void Updated()
        {
            m_timeStamp.Stop();
            m_timeStamp.Reset();
            m_timeStamp.Start();
        }

        /// <summary>
        /// Sorting ascending puts the lowest TTL first and, on equal TTL, the strongest RSSI first.
        /// So (ttl 2, rssi -70) sorts before (ttl 3, rssi -40), and with equal TTL, -50 sorts
        /// before -80.
        /// </summary>
        public int CompareTo(ScanInfo _info)
        {
            //reversed compare, 1st lowest TTL, 2nd highest RSSI
            if (m_ttl < _info.m_ttl)
            {
                return -1;
            }
            else if (m_ttl > _info.m_ttl)
            {
                return 1;
            }
            else if (m_rssi > _info.m_rssi)
            {
                return -1;
            }
            else if (m_rssi < _info.m_rssi)
            {
                return 1;
            }
            return 0;
        }

        public Appearance GetAppearance()
        {
            return m_appearance;
        }

        public bool IsInfoValid()
        {
            // The comparison is strict, so an entry exactly 15000 ms old is already invalid.
            return m_timeStamp.ElapsedMilliseconds < TIME_SCAN_INFO_VALID_MS;
        }

        public void SetAppearance(Appearance newAppearance)
        {
            m_appearance = newAppearance;
        }
    }
}
