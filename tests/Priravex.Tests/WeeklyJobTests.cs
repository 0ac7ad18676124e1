using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace Priravex.Tests
{
    public class WeeklyJobTests
    {
        // One powered X1 lamp of the network ABCD1234, red, of firmware minor `minor`, whose clock runs `clock` minutes ahead of the phone's.
        static string Lamps(int minor, int clock) => $@"[{{ ""name"": ""BLA-LED-00051"", ""address"": ""00:1A:7D:DA:80:51"", ""uuid"": ""6f1c2a40-8051-4c3e-9a51-0d2f8e7b1201"",
  ""network"": ""ABCD1234C"", ""id"": 32849, ""type"": ""X1"", ""firmware"": [2, {minor}], ""power"": 1, ""effect"": [32, 255, 0, 0, 0], ""groups"": [0, 0, 0, 0], ""clock"": {clock} }}]";

        // Opens the lamp's calendar from the lamp list and waits until its seven days are read (no dialog left).
        static string Open(Phone phone)
        {
            phone.Screen(@"devicesView 1 rows(\n.*)*\] Button ""Calendrier Hebdo""", 90);
            phone.Send(@"tap ""Calendrier Hebdo""");
            return phone.Screen(@"WeeklyCalendarPage.*(\n.*)*\] Button btnDelete", 60);
        }

        // The [n] of a day's switch, Monday first as on the screen.
        static string Day(string screen, DayOfWeek day) => Regex.Matches(screen, @"\[(\d+)\] Switch")[((int)day + 6) % 7].Groups[1].Value;

        // Tomorrow has a schedule, so the lamp in calendar mode goes off; reopened, the day shows its ranges and colour.
        [Fact]
        public void ScheduleIsReadBackAfterReopeningThenDeletedAndTheLampComesBackOnWhenLeft()
        {
            using var phone = new Phone(Lamps(16, 0)).LogIn("ABCD1234");
            var day = DateTime.Now.AddDays(1).DayOfWeek;
            var calendar = Open(phone);
            phone.Send($"set {Day(calendar, day)} on").Send("set tpStart1 08:00").Send("set tpEnd1 10:30").Send("set tpStart2 18:05").Send("set tpEnd2 22:00");
            phone.Send("tap imgColor").Screen("ColorFixePage");
            phone.Send("tap rbGreen").Screen(@"imgColor 0 255 0");
            phone.Send("tap btnSync").Expect("lamp BLA-LED-00051 8051: off");
            phone.Screen(@"\] Button btnDelete", 60);

            phone.Send("tap 1");
            calendar = Open(phone);
            Assert.Contains("tpStart1 00:00", calendar);
            phone.Send($"set {Day(calendar, day)} on").Screen(@"imgColor 0 255 0(\n.*)*tpStart1 08:00\n.*tpEnd1 10:30(\n.*)*tpStart2 18:05\n.*tpEnd2 22:00");

            phone.Send("tap btnDelete").Screen("dialog: alert");
            phone.Send("tap OK").Screen(@"tpStart1 00:00(\n.*)*\] Button btnDelete", 60);
            phone.Send("tap 1").Expect("8051: on, colour 255 0 0");
        }

        // A lamp three days behind shows its own date, is set from the phone's clock and then shows today.
        // Its firmware (minor 12) takes no colour or effect for the slot.
        [Fact]
        public void LampClockOnAnotherDayIsSetFromThePhone()
        {
            using var phone = new Phone(Lamps(12, -3 * 24 * 60)).LogIn("ABCD1234");
            string Date(DateTime date) => Regex.Escape(date.ToString("d", CultureInfo.GetCultureInfo("en-US")) + date.ToString(" - dddd - ", CultureInfo.GetCultureInfo("en-US")));
            phone.Screen(@"devicesView 1 rows(\n.*)*\] Button ""Calendrier Hebdo""", 90);
            Assert.DoesNotContain("imgColor", phone.Send(@"tap ""Calendrier Hebdo""").Screen(Date(DateTime.Now.AddDays(-3))));
            phone.Screen(Date(DateTime.Now), 25);
        }
    }
}
