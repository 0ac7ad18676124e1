using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Priravex.Tests
{
    public class LampsJobTests
    {
        // Network LAMPS123: an X1 and a V2 lamp on the same preset colour (yellow, index 3), the X1 lit "for a while" (0x81),
        // and a V2 lamp playing an effect.
        const string Lamps = @"[
  { ""name"": ""BLA-LED-00021"", ""address"": ""00:1A:7D:DA:80:21"", ""uuid"": ""6f1c2a40-8021-4c3e-9a51-0d2f8e7b1301"", ""network"": ""LAMPS123C"", ""id"": 32801,
    ""type"": ""X1"", ""firmware"": [2, 16], ""power"": 3, ""effect"": [16, 255, 3, 0, 0], ""groups"": [0, 0, 0, 0] },
  { ""name"": ""BLA-LED-00022"", ""address"": ""00:1A:7D:DA:80:22"", ""uuid"": ""6f1c2a40-8022-4c3e-9a51-0d2f8e7b1302"", ""network"": ""LAMPS123C"", ""id"": 32802,
    ""type"": ""V2"", ""firmware"": [1, 16], ""power"": 0, ""effect"": [16, 255, 3, 0, 0], ""groups"": [0, 0, 0, 0] },
  { ""name"": ""BLA-LED-00023"", ""address"": ""00:1A:7D:DA:80:23"", ""uuid"": ""6f1c2a40-8023-4c3e-9a51-0d2f8e7b1303"", ""network"": ""LAMPS123C"", ""id"": 32803,
    ""type"": ""V2"", ""firmware"": [1, 12], ""power"": 1, ""effect"": [17, 1, 40, 0, 0], ""groups"": [0, 0, 0, 0] }
]";

        // The list once every lamp's status and effect replies are shown (numbered: no dialog open).
        const string Listed = @"(?s)(?=.*\[\d+\] Label ""BLA-21"")(?=.*Label ""BLA-21""\n[^\n]*power_on)(?=.*Label ""BLA-22""\n[^\n]*power_off)"
            + @"(?=.*RoundedBox 255 255 0\n[^\n]*Label ""BLA-21"")(?=.*RoundedBox 197 246 66\n[^\n]*Label ""BLA-22"")(?=.*\] ImageButton ""[^""]+""\n[^\n]*Label ""BLA-23""\n[^\n]*power_on)";

        /// <summary>
        /// The power button is the ImageButton on the line right after the lamp's label.
        /// </summary>
        static string Power(string screen, string label) => Regex.Match(screen, $"Label \"{label}\"\n +\\[(\\d+)\\] ImageButton").Groups[1].Value;

        [Fact]
        public void TheBridgeConnectsAndListsEachLampWithWhatItsStatusSays()
        {
            using var phone = new Phone(Lamps).LogIn("LAMPS123");
            // The large logo comes out first, and the list screen then carries the small one.
            phone.Expect(@"toolbar ""Logo"" logo_barre\.png");
            var list = phone.Screen(Listed, 90);
            Assert.Contains(@"toolbar ""Logo"" logo_small.png", list);
            Assert.Contains("ListView devicesView 3 rows", list);
        }

        [Fact]
        public void ARenamedLampKeepsItsNameCutToNineAtTheNextStartAndAnEmptyNameIsRefused()
        {
            var storage = Directory.CreateTempSubdirectory("priravex").FullName;
            try
            {
                // The storage folder is passed in, so it outlives this Phone and the second start
                // reads the saved name.
                using (var phone = new Phone(Lamps, storage).LogIn("LAMPS123"))
                {
                    phone.Screen(Listed, 90);
                    phone.Send("tap BLA-22").Expect("dialog: prompt");
                    // An empty name is refused, and the label stays BLA-22.
                    phone.Send("type 1").Send("tap OK").Screen(@"\[\d+\] Label ""BLA-22""");
                    // The prompt's placeholder shows the current name.
                    phone.Send("tap BLA-22").Expect(@"dialog: prompt --\n.*\n.*placeholder ""BLA-22""");
                    // "Reception12" is stored cut to nine characters, "Reception".
                    phone.Send("type 1 Reception12").Send("tap OK").Screen(@"\[\d+\] Label ""Reception""");
                }
                // This start scans no code and relies only on what the first start kept in the
                // shared storage.
                using (var phone = new Phone(Lamps, storage))
                {
                    phone.Expect("dialog: permission");
                    phone.Send("tap Allow").Send("tap btnConnexion");
                    var list = phone.Screen(@"ListView devicesView 3 rows", 90);
                    Assert.Contains(@"Label ""Reception""", list);
                    // The old name must be gone from the list.
                    Assert.DoesNotContain("BLA-22", list);
                }
            }
            finally
            {
                Directory.Delete(storage, true);
            }
        }

        [Fact]
        public void ThePowerButtonTogglesItsLamp()
        {
            using var phone = new Phone(Lamps).LogIn("LAMPS123");
            var list = phone.Screen(Listed, 90);
            // Lit for a while (0x81): the button puts it out for a while, then lights it for a while again.
            list = phone.Send("tap " + Power(list, "BLA-21")).Screen(@"Label ""BLA-21""\n[^\n]*power_off");
            // ^ and $ anchor the whole lamp line, so an "off" with more after it doesn't count.
            phone.Expect("^lamp BLA-LED-00021 8021: off$");
            list = phone.Send("tap " + Power(list, "BLA-21")).Screen(@"Label ""BLA-21""\n[^\n]*power_on");
            phone.Expect("^lamp BLA-LED-00021 8021: on, colour yellow$");
            // Toggling BLA-21 leaves BLA-22's icon alone.
            Assert.Matches(@"Label ""BLA-22""\n[^\n]*power_off", list);
        }

        [Fact]
        public void TheAllLampsSwitchTurnsEveryListedLampOnThenOff()
        {
            using var phone = new Phone(Lamps).LogIn("LAMPS123");
            // On the listed screen, the first switch that is off is the all-lamps switch.
            var all = Regex.Match(phone.Screen(Listed, 90), @"\[(\d+)\] Switch off").Groups[1].Value;
            // The screen counts only once the switch shows on and BLA-22, which was off, has
            // turned on.
            phone.Send($"set {all} on").Screen(@"(?s)Switch on.*Label ""BLA-22""\n[^\n]*power_on");
            phone.Expect("^lamp BLA-LED-00022 8022: on, colour yellow$");
            // After switching off, no row may still show power_on.
            Assert.DoesNotMatch("power_on", phone.Send($"set {all} off").Screen(@"(?s)Switch off.*power_off.*power_off.*power_off"));
            // Each of the three lamps, including the one playing an effect, prints its own off
            // line.
            foreach (var id in new[] { "21", "22", "23" })
                phone.Expect($"^lamp BLA-LED-000{id} 80{id}: off$");
        }

        // BLA-23 goes out of range 40 s after the start: the presence check, once a minute, drops it.
        [Fact]
        public void ALampThatLeavesIsDroppedFromTheList()
        {
            // The "leaves" key is spliced into BLA-23's entry only, right after its id.
            using var phone = new Phone(Lamps.Replace("\"id\": 32803,", "\"id\": 32803, \"leaves\": 40,")).LogIn("LAMPS123");
            phone.Screen(Listed, 90);
            // The 200 seconds cover the 40 s before the lamp leaves plus a presence check that
            // runs once a minute.
            var list = phone.Screen("ListView devicesView 2 rows", 200);
            Assert.DoesNotContain("BLA-23", list);
        }

        [Fact]
        public void OnAWrongNetworkTheBridgeConnectsButTheSearchEndsWithNoLamp()
        {
            using var phone = new Phone(Lamps).LogIn("WRONG123");
            // Two newlines anchor the end of the screen, so the list must have no rows at all.
            var screen = phone.Screen(@"ListView devicesView 0 rows\n\n", 90);
            Assert.Contains(@"toolbar ""Logo"" logo_small.png", screen);
            // The search indicator is still running when the list is empty.
            Assert.Contains("ActivityIndicator running", screen);
        }
    }
}
