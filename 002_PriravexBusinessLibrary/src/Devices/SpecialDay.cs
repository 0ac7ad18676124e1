/*
 * One dated schedule entry: a date stored as a year offset from 2000 plus month and day, its slot
 * index in the Device list, and one TimeRangePriravex.
 */
using System;

namespace Priravex.BusinessLibrary.Devices
{
    public class SpecialDay
    {
        public byte Year, Month, Day, Index;
        public TimeRangePriravex TimeRangePriravexH1 = new TimeRangePriravex();

        public SpecialDay()
        {
            DateTime now = DateTime.Today;
            Year = (byte)(now.Year - 2000);
            Month = (byte)now.Month;
            Day = (byte)now.Day;
        }

        public bool IsSet()
        {
            // Needs a non-zero time range and at least one non-zero date field.
            return !TimeRangePriravexH1.IsZero() && (Year != 0 || Month != 0 || Day != 0);
        }

        public override string ToString()
        {
            DateTime date = new DateTime();
            // A Year of 0 prints DateTime's default value. Otherwise, an impossible month or day
            // makes the DateTime constructor throw.
            if (Year > 0)
            {
                date = new DateTime(2000 + Year, Month, Day);
            }
            return date.ToString("d");
        }
    }
}
