/*
 * Checks how the app gets onto a network: QR codes scanned on a phone, a typed password on a
 * tablet, a saved profile and how old it is, and the Security item that goes back to the scanner.
 * Start handles the location permission, Scanner goes on to the scan page, and the tests feed
 * codes built by Phone.Code. The lamps file holds one lamp on ABCD1234 and one on OTHERNET, so a
 * list shows only the chosen network's lamp. Checks on the storage folder show when profile.json
 * is written, kept or deleted.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Priravex.Tests
{
    public class LoginJobTests
    {
        // One lamp of the network ABCD1234 and one of OTHERNET.
        const string Lamps = @"[
  { ""name"": ""BLA-LED-0002A"", ""address"": ""00:1A:7D:DA:80:2A"", ""uuid"": ""6f1c2a40-802a-4c3e-9a51-0d2f8e7b1201"", ""network"": ""ABCD1234C"", ""id"": 32810,
    ""type"": ""X1"", ""firmware"": [2, 16], ""power"": 1, ""effect"": [32, 0, 255, 0, 0], ""groups"": [0, 0, 0, 0] },
  { ""name"": ""BLA-LED-0002C"", ""address"": ""00:1A:7D:DA:80:2C"", ""uuid"": ""6f1c2a40-802c-4c3e-9a51-0d2f8e7b1203"", ""network"": ""OTHERNETC"", ""id"": 32812,
    ""type"": ""X1"", ""firmware"": [2, 16], ""power"": 1, ""effect"": [32, 255, 0, 0, 0], ""groups"": [0, 0, 0, 0] }
]";
        /// <summary>
        /// This is the toast shown for a code the scanner refuses.
        /// </summary>
        const string BadCode = "toast \"Code invalide\"";
        /// <summary>
        /// A complete scanner screen with no toast line in it shows the scanner is back after the
        /// refusal.
        /// </summary>
        const string ScannerWithoutToast = @"^== ScanQrCodePage ==\n((?!-- toast).+\n)+\n";


        static Phone Start(string storage = null, string device = null)
        {
            var phone = new Phone(Lamps, storage, device);
            phone.Expect("dialog: permission");
            return phone.Send("tap Allow");
        }

        static Phone Scanner()
        {
            var phone = Start().Send("tap btnConnexion");
            phone.Expect("== ScanQrCodePage");
            return phone;
        }

        [Fact]
        public void BadCodesKeepTheScannerGoingThenAnAdminCodeOpensTheNetworkAndIsSaved()
        {
            using var phone = Scanner();
            // Seven characters with no separator or checksum are refused.
            phone.Send("scan ABCD123").Expect(BadCode);
            phone.Expect(ScannerWithoutToast);
            // A code with the right shape but the wrong checksum is refused too.
            phone.Send("scan ABCD1234?00").Expect(BadCode);
            phone.Expect(ScannerWithoutToast);
            // The ";admin" suffix on a valid code gives the full network page.
            var screen = phone.Send($"scan {Phone.Code("ABCD1234")};admin").Screen("^== NetworkPage");
            // The first tab is selected, a second tab follows, and the Security and Logo toolbar
            // items are present.
            Assert.Matches("tab \"[^\"]+\" \\*\n.*tab \".*\n.*toolbar \"Security\".*\n.*toolbar \"Logo\"", screen);
            // The saved profile holds the network id with "C" appended and the admin flag.
            Assert.Contains("\"Network\":\"ABCD1234C\",\"IsAdmin\":true", File.ReadAllText(Path.Combine(phone.Storage, "profile.json")));
        }

        [Fact]
        public void SuperadminGetsTheLampTabOnlyAndNoSavedProfile()
        {
            using var phone = Scanner();
            var screen = phone.Send($"scan {Phone.Code("ABCD1234")};superadmin").Screen("^== NetworkPage");
            // A superadmin sees a single tab, no toolbar items and no saved profile.
            Assert.Single(Regex.Matches(screen, "tab \""));
            Assert.DoesNotContain("toolbar", screen);
            Assert.False(File.Exists(Path.Combine(phone.Storage, "profile.json")));
        }

        [Fact]
        public void TabletPasswordBecomesThePassPhraseAndAnEmptyOneIsRefused()
        {
            using var phone = Start(device: "tablet");
            phone.Screen(@"^\[\d+\] Button btnValidate");
            // An empty password raises an alert and leaves the entry empty.
            phone.Send("tap btnValidate").Expect("dialog: alert");
            phone.Send("tap OK").Screen("^\\[1\\] Entry \"\"");
            var screen = phone.Send("type 1 ABCD1234").Send("tap btnValidate").Screen("devicesView 1 rows", 90);
            // Only the lamp of the typed network is listed.
            Assert.Contains("BLA-2a", screen);
        }

        [Theory]
        [InlineData(29, true)]
        [InlineData(31, false)]
        [InlineData(-31, false)]
        [InlineData(null, false)]
        [InlineData(null, false, "{\"Network\":\"ABCD")]
        public void SavedProfileOpensTheNetworkUnder30DaysElseIsDeleted(int? age, bool fresh, string unreadable = "")
        {
            var storage = Directory.CreateTempSubdirectory("priravex").FullName;
            var profile = Path.Combine(storage, "profile.json");
            // The profile's date is written in the "o" round-trip format; a null age writes the
            // given unreadable text, which is empty by default.
            File.WriteAllText(profile, age == null ? unreadable : $"{{\"Network\":\"ABCD1234C\",\"IsAdmin\":false,\"LastDateTime\":\"{DateTime.Now.AddDays(-age.Value):o}\"}}");
            try
            {
                using var phone = Start(storage);
                phone.Send("tap btnConnexion").Expect(fresh ? "== NetworkPage" : "== ScanQrCodePage");
                // A fresh profile is kept; one 31 days old, one dated 31 days ahead, and an empty
                // or cut-off file are all deleted.
                Assert.Equal(fresh, File.Exists(profile));
            }
            finally
            {
                Directory.Delete(storage, true);
            }
        }

        [Fact]
        public void SecurityToolbarItemBringsBackTheScannerForAnotherNetwork()
        {
            using var phone = new Phone(Lamps).LogIn("ABCD1234");
            phone.Screen("^\\[\\d+\\] toolbar \"Security\"", 90);
            phone.Send("tap Security").Expect("== ScanQrCodePage");
            // A plain code for the other network opens it from the scanner.
            phone.Send($"scan {Phone.Code("OTHERNET")}").Expect("== NetworkPage");
        }
    }
}
