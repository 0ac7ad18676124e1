using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Priravex.Tests
{
    public class GroupJobTests
    {
        // Lamps A and B of the network ABCD1234, off, with the given group slots; C on with an effect, whose status is asked again and again.
        static string Lamps(string slotsA, string slotsB) => $@"[
  {{ ""name"": ""BLA-LED-0002A"", ""address"": ""00:1A:7D:DA:80:2A"", ""uuid"": ""6f1c2a40-802a-4c3e-9a51-0d2f8e7b1201"", ""network"": ""ABCD1234C"", ""id"": 32810,
    ""type"": ""X1"", ""firmware"": [2, 16], ""power"": 0, ""effect"": [16, 255, 0, 0, 0], ""groups"": [{slotsA}] }},
  {{ ""name"": ""BLA-LED-0002B"", ""address"": ""00:1A:7D:DA:80:2B"", ""uuid"": ""6f1c2a40-802b-4c3e-9a51-0d2f8e7b1202"", ""network"": ""ABCD1234C"", ""id"": 32811,
    ""type"": ""V2"", ""firmware"": [1, 16], ""power"": 0, ""effect"": [16, 255, 2, 0, 0], ""groups"": [{slotsB}] }},
  {{ ""name"": ""BLA-LED-0002C"", ""address"": ""00:1A:7D:DA:80:2C"", ""uuid"": ""6f1c2a40-802c-4c3e-9a51-0d2f8e7b1203"", ""network"": ""ABCD1234C"", ""id"": 32812,
    ""type"": ""V2"", ""firmware"": [1, 12], ""power"": 1, ""effect"": [17, 1, 40, 0, 0], ""groups"": [0, 0, 0, 0] }}
]";

        // Both lamps print the line, in either order.
        const string Both = @"lamp BLA-LED-0002[AB] \w+: {0}.*\n(.*\n)*?lamp BLA-LED-0002[AB] \w+: {0}";

        // Logs in (again: the network is kept), waits for both lamps listed with no dialog open, and opens the group tab, [2].
        static string GroupTab(Phone phone, string pattern, bool again = false)
        {
            // A second start on the same storage skips the scanner and needs only the permission
            // and btnConnexion.
            if (again)
            {
                phone.Expect("dialog: permission");
                phone.Send("tap Allow").Send("tap btnConnexion").Expect("== NetworkPage");
            }
            else
                phone.LogIn("ABCD1234");
            // Singleline mode plus the negative lookahead accept only a screen showing all three
            // lamps and no open dialog, because numbers taken while a dialog is open would point
            // elsewhere.
            phone.Screen(@"(?s)devicesView 3 rows(?!.*-- dialog)", 90);
            phone.Send("tap 2");
            return phone.Screen(pattern, 30);
        }

        /// <summary>
        /// Num returns the bracketed element number of the first line that matches.
        /// </summary>
        static int Num(string screen, string line) => int.Parse(Regex.Match(screen, @"\[(\d+)\] " + line).Groups[1].Value);

        [Fact]
        public void AGroupOfTwoChosenLampsSwitchesBoth()
        {
            using var phone = new Phone(Lamps("0, 0, 0, 0", "0, 0, 0, 0"));
            GroupTab(phone, "groupsView 0 rows");
            var groups = phone.Send("tap btnAdd").Screen(@"Label ""Group 1""");
            // The group row's ImageButton with an empty label and the power_off icon is its power
            // button; the element right after it opens the member list.
            var power = Num(groups, @"ImageButton """" power_off");
            var lamps = phone.Send($"tap {power + 1}").Screen(@"btnOK");
            // This matches only switches that are off and labelled BLA-2a or BLA-2b, so lamp C is
            // never added.
            foreach (Match m in Regex.Matches(lamps, @"\[(\d+)\] Switch off\n +\[\d+\] Label ""BLA-2[ab]"""))
                phone.Send($"set {m.Groups[1].Value} on");
            // Both lamps must store the group in their first slot.
            phone.Send("tap btnOK").Expect(string.Format(Both, "groups 1 0 0 0"));
            // C's status, which is not the group's, comes meanwhile.
            phone.Send("wait 4").Send($"tap {power}").Expect(string.Format(Both, "on, colour"));
        }

        [Fact]
        public void AGroupTheLampsHoldAppearsAndKeepsItsNewNameAfterARestart()
        {
            // The same folder is passed to both starts, so the second start reads the network and
            // group names that the first one saved.
            var storage = Directory.CreateTempSubdirectory("priravex").FullName;
            try
            {
                using (var phone = new Phone(Lamps("3, 0, 0, 0", "0, 0, 0, 0"), storage))
                {
                    var groups = GroupTab(phone, @"Label ""Group 3""");
                    phone.Send($"tap {Num(groups, @"Label ""Group 3""")}").Expect("dialog: prompt");
                    // The name "LivingRoom1" is shown cut to nine characters, "LivingRoo".
                    phone.Send("type 1 LivingRoom1").Send("tap 2").Screen(@"Label ""LivingRoo""");
                }
                // Passing again=true matches the kept network; the test passes once the renamed
                // label appears after the restart.
                using (var phone = new Phone(Lamps("3, 0, 0, 0", "0, 0, 0, 0"), storage))
                    GroupTab(phone, @"Label ""LivingRoo""", true);
            }
            finally
            {
                Directory.Delete(storage, true);
            }
        }

        // Lamp B holds the group in its second slot: that slot is the one cleared.
        [Fact]
        public void DeletingAGroupAfterConfirmingClearsItsMembersSlots()
        {
            // A holds group 1 in slot 0; B holds group 2 and then group 1.
            using var phone = new Phone(Lamps("1, 0, 0, 0", "2, 1, 0, 0"));
            var groups = GroupTab(phone, @"(?s)groupsView 2 rows.*Label ""Group 2""");
            // Searching from "Group 1" onward finds that row's power button, and the delete button
            // is the third element after it.
            var delete = Num(groups.Substring(groups.IndexOf("\"Group 1\"")), @"ImageButton """" power_") + 3;
            phone.Send($"tap {delete}").Expect("dialog: alert");
            // The first alert is dismissed with button 2, so the group survives and can be deleted
            // again; button 1 then confirms.
            phone.Send("tap 2").Send($"tap {delete}").Expect("dialog: alert");
            // Two lookaheads accept both lamp lines in either order; B keeps group 2 and loses
            // only the 1 in its second slot.
            phone.Send("tap 1").Expect(@"(?=[\s\S]*lamp BLA-LED-0002A 802a: groups 0 0 0 0)(?=[\s\S]*lamp BLA-LED-0002B 802b: groups 2 0 0 0)");
            var left = phone.Screen("groupsView 1 rows");
            Assert.DoesNotContain("\"Group 1\"", left);
        }
    }
}
