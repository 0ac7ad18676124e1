/*
 * Drives the app on a simulated phone through associating, resetting and listing lamps. Each test
 * builds a JSON list of simulated lamps, logs in by scanning a QR code for ABCD1234 with a role,
 * then sends tap, set and wait commands. It matches regular expressions against the printed screen
 * and the lamps' console lines. Open holds the permission and login steps that most tests share,
 * Lamp and Lamps build the lamp list, and Listed and Phone.Number pick out the page to wait for
 * and the numbered control to tap.
 */
using System;
using System.IO;
using Xunit;

namespace Priravex.Tests
{
    public class AssociationJobTests
    {
        // A lamp BLA-LED-000<hex> of the network ABCD1234 (id 0x80<hex>), or a free one.
        static string Lamp(string hex, bool free = false) =>
            $@"{{ ""name"": ""BLA-LED-000{hex}"", ""address"": ""00:1A:7D:DA:80:{hex}"", ""uuid"": ""6f1c2a40-80{hex}-4c3e-9a51-0d2f8e7b11{hex}"", ""network"": {(free ? "null" : "\"ABCD1234C\"")}, ""id"": {(free ? 0 : 0x8000 + Convert.ToInt32(hex, 16))},
    ""type"": ""X1"", ""firmware"": [2, 16], ""power"": 1, ""effect"": [32, 255, 0, 0, 0], ""groups"": [0, 0, 0, 0] }}";

        /// <summary>
        /// Puts one lamp object per line inside a JSON array; with no arguments it gives [].
        /// </summary>
        static string Lamps(params string[] lamps) => "[" + string.Join(",\n", lamps) + "]";

        /// <summary>
        /// Answers the permission dialog, taps btnConnexion, waits for ScanQrCodePage and scans
        /// Phone.Code("ABCD1234") followed by ";" and the role. It returns right after the scan, so
        /// each caller waits for the lamp list itself; a null storage is handed to Phone as it is.
        /// </summary>
        static Phone Open(string lamps, string role = "admin", string storage = null)
        {
            var phone = new Phone(lamps, storage);
            phone.Expect("dialog: permission");
            phone.Send("tap Allow").Send("tap btnConnexion").Expect("== ScanQrCodePage");
            return phone.Send($"scan {Phone.Code("ABCD1234")};{role}");
        }

        // LEDPage with n lamps and no dialog above it.
        static string Listed(int n) => $"\\] toolbar \"Logo\"(.*\n)+.*devicesView {n} rows";

        // The [n] that the pattern's group 1 catches on the screen.

        [Fact]
        public void TappingAFreeLampAssociatesItWithTheIdOfItsNameAndListsIt()
        {
            // Lamp 11 is of the network, while 1A and 1B are free.
            using var phone = Open(Lamps(Lamp("11"), Lamp("1A", true), Lamp("1B", true)));
            phone.Screen(Listed(1), 90);
            // FreeDevicesPage lists both free lamps, with their signal shown as -60dBm.
            var free = phone.Send("tap Logo").Screen("FreeDevicesPage(.*\n)+.*devicesView 2 rows");
            Assert.Contains("Label \"-60dBm\"", free);
            // Phone.Number gives the bracketed number of the row labelled BLA-LED-0001A; while
            // association runs, a progress value from 0.2 to 0.8 must appear.
            phone.Send("tap " + Phone.Number(free, "\\[(\\d+)\\] row \\d\n\\s+Label \"BLA-LED-0001A\"")).Expect("ProgressBar 0\\.[2-8]");
            // The tests expect 0x8000 plus the name's hex, so 1A gives 801a.
            phone.Expect("lamp BLA-LED-0001A: joined network as 801a");
            // The joined lamp leaves the free list, so only one row is left.
            Assert.DoesNotContain("0001A", phone.Screen("devicesView 1 rows"));
            // NetworkPage then lists both network lamps, with the new one under the short name
            // BLA-1a.
            var list = phone.Send("tap back").Screen("== NetworkPage(.*\n)+.*devicesView 2 rows");
            Assert.Contains("Label \"BLA-1a\"", list);
        }

        // Leaving and reopening the page while Auto goes on: the new page's list lacks the lamps done meanwhile.
        [Fact]
        public void AutoAssociatesTheWholeListOneAfterAnotherAlsoWhenThePageIsOpenedAgain()
        {
            // Lamp 11 is of the network, and the five free lamps 1A to 1E must all be listed
            // before Auto starts.
            using var phone = Open(Lamps(Lamp("11"), Lamp("1A", true), Lamp("1B", true), Lamp("1C", true), Lamp("1D", true), Lamp("1E", true)));
            phone.Screen(Listed(1), 90);
            phone.Send("tap Logo").Screen("devicesView 5 rows");
            // The page that started Auto is left and opened again at once, so association has to
            // go on without it.
            phone.Send("tap btnAuto").Send("tap back").Send("tap Logo");
            // Lamps join in list order, each with 0x8000 plus its hex; for example, 1C joins as
            // 801c.
            foreach (var hex in new[] { "a", "b", "c", "d", "e" })
                phone.Expect($"lamp BLA-LED-0001{hex.ToUpper()}: joined network as 801{hex}");
            phone.Screen("FreeDevicesPage(.*\n)+.*devicesView 0 rows");
            // At the end, all six lamps are on NetworkPage, with the last one to join named
            // BLA-1e.
            var list = phone.Send("tap back").Screen("== NetworkPage(.*\n)+.*devicesView 6 rows", 20);
            Assert.Contains("Label \"BLA-1e\"", list);
        }

        [Fact]
        public void DeletingAnAssociatedLampResetsItForgetsItsNameAndFreesIt()
        {
            // Seeds the storage folder with devices.xml naming BLA-11 Kitchen and BLA-12 Hall, so
            // the associated list shows those names.
            var storage = Directory.CreateTempSubdirectory("priravex").FullName;
            var names = Path.Combine(storage, "devices.xml");
            File.WriteAllText(names, "<xmlItems><XmlItem name=\"BLA-11\" value=\"Kitchen\" /><XmlItem name=\"BLA-12\" value=\"Hall\" /></xmlItems>");
            try
            {
                using var phone = Open(Lamps(Lamp("11"), Lamp("12")), storage: storage);
                phone.Screen(Listed(2), 90);
                var tabs = phone.Send("tap Logo").Screen("== AssociationPage");
                // The first tab line with no trailing asterisk leads to AssociatedDevicesPage.
                var associated = phone.Send("tap " + Phone.Number(tabs, "\\[(\\d+)\\] tab \"[^\"]*\"\n")).Screen("AssociatedDevicesPage(.*\n)+.*devicesView 2 rows");
                // Firmware [2, 16] from the lamp list shows as 002.016, with each part padded to
                // three digits.
                Assert.Contains("Label \"Kitchen - firmware 002.016\"", associated);
                // Kitchen's row Button raises an alert, and tapping its item 1 resets the lamp.
                phone.Send("tap " + Phone.Number(associated, "Kitchen .*\n\\s+\\[(\\d+)\\] Button")).Expect("dialog: alert");
                phone.Send("tap 1").Expect("lamp BLA-LED-00011: left network");
                Assert.DoesNotContain("Kitchen", phone.Send("wait 0").Screen("devicesView 1 rows"));
                // The file is rewritten without BLA-11's entry; carriage returns are stripped so
                // the comparison holds with either line ending.
                Assert.Equal("<xmlItems>\n  <XmlItem name=\"BLA-12\" value=\"Hall\" />\n</xmlItems>", File.ReadAllText(names).Replace("\r", ""));
                // The reset lamp comes back under its full name in the tab marked with an
                // asterisk.
                phone.Send("tap " + Phone.Number(tabs, "\\[(\\d+)\\] tab .* \\*")).Screen("FreeDevicesPage(.*\n)+.*Label \"BLA-LED-00011\"");
            }
            finally
            {
                // Runs even when an assertion fails, so the temporary folder never outlives the
                // test.
                Directory.Delete(storage, true);
            }
        }

        [Fact]
        public void SuperadminResetsTheCheckedLampsOnlyAndDropsThem()
        {
            using var phone = Open(Lamps(Lamp("11"), Lamp("12")), "superadmin");
            // Superadmin's LEDPage gives each lamp a Switch and shows a btnReset button.
            var list = phone.Screen("devicesView 2 rows(.*\n)+\\[\\d+\\] Button btnReset", 90);
            // Only BLA-12's switch is turned on, so btnReset must reset that lamp alone.
            phone.Send("set " + Phone.Number(list, "\\[(\\d+)\\] Switch off\n\\s+\\[\\d+\\] Label \"BLA-12\"") + " on").Send("tap btnReset");
            // Expect returns the match, and its group 1 is the lamp that left.
            Assert.Equal("BLA-LED-00012", phone.Expect("^lamp (.*): left network").Groups[1].Value);
            // The unchecked BLA-11 stays listed.
            Assert.Contains("BLA-11", phone.Screen("devicesView 1 rows"));
        }

        // No lamp of the network answers within the 30 s search, but free lamps are heard.
        [Fact]
        public void WithOnlyFreeLampsHeardTheAppAssociatesThemByItself()
        {
            // Both lamps are free and the test taps nothing, so both joins come from the app
            // alone.
            using var phone = new Phone(Lamps(Lamp("1A", true), Lamp("1B", true))).LogIn("ABCD1234");
            phone.Expect("lamp BLA-LED-0001A: joined network as 801a", 90);
            phone.Expect("lamp BLA-LED-0001B: joined network as 801b");
            // The lookahead at the start rejects any screen that still holds a loading dialog, so
            // this waits until the dialog is gone and both lamps are listed.
            var list = phone.Screen("\\A(?![\\s\\S]*dialog: loading)[\\s\\S]*devicesView 2 rows");
            Assert.Contains("Label \"BLA-1b\"", list);
        }
    }
}
