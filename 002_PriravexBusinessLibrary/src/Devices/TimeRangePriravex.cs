/*
 * Two daily on/off windows, each stored as start and end hour and minute bytes. Helpers test for
 * all-zero, convert a time to 5-minute steps and format the windows as "hh:mm" text.
 */
using System;

namespace Priravex.BusinessLibrary.Devices
{
    public class TimeRangePriravex
    {
        public byte Start1Hour, Start1Minute, End1Hour, End1Minute, Start2Hour, Start2Minute, End2Hour, End2Minute;

        public TimeRangePriravex()
        {
        }

        public TimeRangePriravex(byte start_h, byte start_m, byte end_h, byte end_m, byte start2_h, byte start2_m, byte end2_h, byte end2_m)
        {
            this.Start1Hour = start_h;
            this.Start1Minute = start_m;
            this.End1Hour = end_h;
            this.End1Minute = end_m;
            this.Start2Hour = start2_h;
            this.Start2Minute = start2_m;
            this.End2Hour = end2_h;
            this.End2Minute = end2_m;
        }

        public void Clear()
        {
            this.Start1Hour = 0;
            this.Start1Minute = 0;
            this.End1Hour = 0;
            this.End1Minute = 0;
            this.Start2Hour = 0;
            this.Start2Minute = 0;
            this.End2Hour = 0;
            this.End2Minute = 0;
        }

        /// <summary>
        /// Counts whole 5-minute steps since midnight, truncating: 13:47 gives (13 * 60 + 47) / 5 =
        /// 165.
        /// </summary>
        public static int GetMinute(int _hour, int _minute)
        {
            return (_hour * 60 + _minute) / 5;
        }

        /// <summary>
        /// Bytes cannot be negative, so the sum is zero only when all eight fields are zero. The
        /// int sum cannot overflow.
        /// </summary>
        public bool IsZero()
        {
            return (this.Start1Hour + this.Start1Minute + this.End1Hour + this.End1Minute + this.Start2Hour + this.Start2Minute +
                this.End2Hour + this.End2Minute) == 0;
        }

        public string Time1ToString()
        {
            // TimeSpan accepts hours of 24 or more and rolls them into days, and "hh" prints only
            // the hour part. So 24:00 shows as "00:00", while 8:05 shows as "08:05".
            TimeSpan start1 = new TimeSpan(Start1Hour, Start1Minute, 0);
            TimeSpan end1 = new TimeSpan(End1Hour, End1Minute, 0);
            return start1.ToString(@"hh\:mm") + " - " + end1.ToString(@"hh\:mm");
        }

        public string Time2ToString()
        {
            TimeSpan start2 = new TimeSpan(Start2Hour, Start2Minute, 0);
            TimeSpan end2 = new TimeSpan(End2Hour, End2Minute, 0);
            return start2.ToString(@"hh\:mm") + " - " + end2.ToString(@"hh\:mm");
        }

        public string Time1StartToString()
        {
            TimeSpan start1 = new TimeSpan(Start1Hour, Start1Minute, 0);
            return start1.ToString(@"hh\:mm");
        }

        public string Time2StartToString()
        {
            TimeSpan start2 = new TimeSpan(Start2Hour, Start2Minute, 0);
            return start2.ToString(@"hh\:mm");
        }
        public string Time1EndToString()
        {
            TimeSpan end1 = new TimeSpan(End1Hour, End1Minute, 0);
            return end1.ToString(@"hh\:mm");
        }
        public string Time2EndToString()
        {
            TimeSpan end2 = new TimeSpan(End2Hour, End2Minute, 0);
            return end2.ToString(@"hh\:mm");
        }
    }
}
