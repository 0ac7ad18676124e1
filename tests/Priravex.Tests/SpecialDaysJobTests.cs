using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Priravex.Tests
{
    public class SpecialDaysJobTests
    {
        // An X1 lamp of the network ABCD1234 with the given special days (effect slot, yy, mm, dd).
        static string Lamps(string days) => $@"[{{ ""name"": ""BLA-LED-00051"", ""address"": ""00:1A:7D:DA:80:51"", ""uuid"": ""6f1c2a40-8051-4c3e-9a51-0d2f8e7b1201"",
  ""network"": ""ABCD1234C"", ""id"": 32849, ""type"": ""X1"", ""firmware"": [2, 16], ""power"": 1, ""effect"": [32, 255, 0, 0, 0], ""groups"": [0, 0, 0, 0], ""specialDays"": [{days}] }}]";


        // Opens the lamp's calendar on its special days and waits for the pattern once they are read.
        static string Open(Phone phone, string pattern)
        {
            phone.Send(@"tap ""Calendrier Hebdo""").Screen(@"\[\d+\] tab ""Jours Particuliers""");
            phone.Send(@"tap ""Jours Particuliers""");
            return phone.Screen(pattern + @"(\n.*)*\[\d+\] Button btnDelete", 40);
        }

        // The row's action sheet item (1 the date, 2 to 5 the windows' starts and ends), then its picker's value, which closes it.
        static void Pick(Phone phone, string screen, int row, int item, string value) =>
            phone.Send($"tap {Phone.Number(screen, $@"\[(\d+)\] row {row}")}").Send($"tap {item}").Send($"set 1 {value}");

        [Fact]
        public void TwoDaysWithTheirWindowsAndEffectsAreSentReadBackAndDeleted()
        {
            using var phone = new Phone(Lamps("")).LogIn("ABCD1234");
            phone.Screen(@"RoundedBox 255 0 0(\n.*)*\[\d+\] Button ""Calendrier Hebdo""", 90);
            Open(phone, @"""0/16""");
            var page = phone.Send("tap +").Send("tap +").Screen(@"""2/16""(\n.*)*\[\d+\] row 2");
            Pick(phone, page, 1, 1, "2027-03-05");
            Pick(phone, page, 1, 2, "08:00");
            Pick(phone, page, 1, 3, "10:30");
            Pick(phone, page, 1, 4, "14:00");
            Pick(phone, page, 1, 5, "23:45");
            Pick(phone, page, 2, 1, "2027-03-06");
            Pick(phone, page, 2, 3, "12:00");
            phone.Send("tap " + Phone.Number(page, @"\[(\d+)\] RoundedBox")).Screen("ColorFixePage");
            phone.Send("tap rbGreen").Screen(@"\[\d+\] RoundedBox 0 255 0");
            phone.Send("tap " + Phone.Number(page, @"row 2\n(?:.*\n)*?\s+\[(\d+)\] RoundedBox")).Screen("ColorFixePage");
            phone.Send(@"tap ""Mode Animation""");
            var effects = phone.Screen("ColorAnimatedPage");
            phone.Send("tap " + Phone.Number(effects, @"\[(\d+)\] row \d+\n\s+Label ""Comet""")).Screen(@"\[\d+\] ImageButton ""Mode Animation""");
            phone.Send("tap btnSync").Screen("dialog: loading");
            phone.Screen(@"\[\d+\] Button btnSync");

            // Read back: the dates, both windows and the effects stored in the days' slots.
            page = Open(phone.Send("tap back"), @"""2/16""(\n.*)*""3/5/2027""\n.*""08:00 - 10:30""\n.*""14:00 - 23:45""\n.*RoundedBox 0 255 0(\n.*)*"
                + @"""3/6/2027""\n.*""00:00 - 12:00""\n.*""00:00 - 00:00""\n.*ImageButton ""Mode Animation""");

            // The first day goes; the second, now after an empty slot, is still read.
            phone.Send("tap " + Phone.Number(page, @"\[(\d+)\] Button ""Supprimer""")).Screen("dialog: alert");
            phone.Send("tap OK").Screen(@"""1/16""");
            Assert.DoesNotContain("3/5/2027", Open(phone.Send("tap back"), @"""1/16""(\n.*)*""3/6/2027"""));
        }

        [Fact]
        public void SixteenDaysAreReadAndASeventeenthIsRefused()
        {
            using var phone = new Phone(Lamps(string.Join(", ", Enumerable.Range(1, 16).Select(d => $"[{7 + d}, 27, 1, {d}]")))).LogIn("ABCD1234");
            phone.Screen(@"RoundedBox 255 0 0(\n.*)*\[\d+\] Button ""Calendrier Hebdo""", 90);
            Open(phone, @"""16/16""(\n.*)*specialDaysView 16 rows");
            phone.Send("tap +");
            Assert.Throws<Xunit.Sdk.XunitException>(() => phone.Screen("specialDaysView 17 rows", 5));
        }
    }
}
