using System;
using Xunit;
using Xunit.Sdk;

namespace Priravex.Tests
{
    public class ColourJobTests
    {
        // A lamp of the network ABCD1234 named BLA-LED-000<hex>, id 0x80<hex>, powered, in group `group` (0: none).
        static string Lamp(string hex, string type, int minor, string effect, int group = 0) =>
            $@"{{ ""name"": ""BLA-LED-000{hex}"", ""address"": ""00:1A:7D:DA:80:{hex}"", ""uuid"": ""6f1c2a40-80{hex}-4c3e-9a51-0d2f8e7b1201"", ""network"": ""ABCD1234C"",
  ""id"": {0x8000 + Convert.ToInt32(hex, 16)}, ""type"": ""{type}"", ""firmware"": [{(type == "X1" ? 2 : 1)}, {minor}], ""power"": 1, ""effect"": [{effect}], ""groups"": [{group}, 0, 0, 0] }}";

        // The [n] that the pattern's group catches on the screen.

        // Both patterns come out, in either order: a screen and the lamp's line.
        static void Both(Phone phone, string a, string b) => phone.Expect($"(?s){a}.*?{b}|{b}.*?{a}");

        // An X1 lamp in group 1 and a V2 lamp running an effect, which keeps answering status requests.
        [Fact]
        public void X1LampTakesAPresetAndTheWheelsColourAndItsPowerIconsFollow()
        {
            using var phone = new Phone($"[{Lamp("31", "X1", 16, "32, 255, 0, 0, 0", 1)}, {Lamp("32", "V2", 16, "33, 64, 0, 0, 0")}]").LogIn("ABCD1234");
            var list = phone.Screen(@"devicesView 2 rows(\n.*)*\] ImageButton ""Mode Animation""", 90);
            phone.Send("tap " + Phone.Number(list, @"\[(\d+)\] RoundedBox")).Screen("ColorFixePage");

            Both(phone.Send("tap rbGreen"), "rbGreen 0 255 0 border 3", "lamp BLA-LED-00031 8031: on, colour green");

            // The placeholder wheel is white wherever the finger is.
            phone.Send("hold rbCustomColor");
            var wheel = phone.Screen("== ColorWheelPage");
            phone.Send($"touch {Phone.Number(wheel, @"\[(\d+)\] ColorWheel")} 10 10").Screen("R:255 V:255 B:255");
            Both(phone.Send("tap btnValidate"), "rbCustomColor 255 255 255 border 3", "8031: on, colour 255 255 255");

            phone.Send("tap btnOnOff").Expect("8031: off");
            phone.Send("tap 1").Screen(@"RoundedBox 255 255 255\n.*""BLA-31""\n.*power_off\.png");

            // The group's icon keeps the state its page sent, whatever the other lamp answers later.
            phone.Send("tap Groupes");
            var groups = phone.Screen(@"""Group 1""\n.*power_on\.png");
            phone.Send("tap " + Phone.Number(groups, @"\[(\d+)\] RoundedBox")).Screen("ColorFixePage");
            phone.Send("tap btnOnOff").Send("tap 1").Screen(@"""Group 1""\n.*power_off\.png");
            Assert.Throws<XunitException>(() => phone.Screen(@"""Group 1""\n.*power_on\.png", 7));
        }

        // A tablet stretches the wheel's 900-pixel bitmap over a 1600-pixel view; its right part is wheel too.
        [Fact]
        public void TheWheelTakesATouchOnItsRightPartOnATablet()
        {
            using var phone = new Phone($"[{Lamp("51", "X1", 16, "32, 255, 0, 0, 0")}]", device: "tablet");
            phone.Expect("dialog: permission");
            phone.Send("tap Allow").Screen(@"^\[1\] Entry");
            var list = phone.Send("type 1 ABCD1234").Send("tap btnValidate").Screen(@"devicesView 1 rows(\n.*)*\[\d+\] RoundedBox", 90);
            phone.Send("tap " + Phone.Number(list, @"\[(\d+)\] RoundedBox")).Screen("ColorFixePage");
            phone.Send("hold rbCustomColor");
            var wheel = phone.Screen("== ColorWheelPage");
            phone.Send($"touch {Phone.Number(wheel, @"\[(\d+)\] ColorWheel")} 1200 450").Screen("R:255 V:255 B:255");
        }

        // An X1 lamp whose firmware minor (12) is below Aurora's version (16), and a V2 lamp running an effect.
        [Fact]
        public void EffectsFitTheLampAndGoOutWithDefaultsOrChosenValues()
        {
            using var phone = new Phone($"[{Lamp("41", "X1", 12, "32, 0, 0, 255, 0")}, {Lamp("42", "V2", 12, "33, 64, 0, 0, 0")}]").LogIn("ABCD1234");
            phone.Screen(@"devicesView 2 rows(\n.*)*\] ImageButton ""Mode Animation""", 90);

            phone.Send(@"tap ""Mode Animation""");
            var effects = phone.Screen("ColorAnimatedPage");
            Assert.Contains("lvAnimationsView 6 rows", effects);
            Assert.Contains("\"Aurora\"", effects);
            Assert.DoesNotContain("\"Simple\"", effects);
            phone.Send("tap " + Phone.Number(effects, @"\[(\d+)\] row \d+\n\s+Label ""Comet""")).Expect("8042: on, effect 22 2 32 0 0");

            phone.Send("tap " + Phone.Number(effects, @"""Comet""\n\s+\[(\d+)\] Button"));
            var settings = phone.Screen("== EffectPage");
            var sheet = phone.Send("tap " + Phone.Number(settings, @"\[(\d+)\] StackLayout")).Screen(@"action sheet ""Colour""");
            Assert.Contains("\"Pink\"", sheet);
            phone.Send("tap Green").Send($"set {Phone.Number(settings, @"\[(\d+)\] Slider")} 100").Send("tap btnValidate").Expect("8042: on, effect 22 1 100 0 0");
            phone.Send("tap btnOnOff").Expect("8042: off");

            // Pink and the custom colour need RGB, which a V2 lamp lacks.
            phone.Send(@"tap ""Couleur Fixe""");
            var colours = phone.Screen("> ColorFixePage");
            Assert.Contains("rbWhite", colours);
            Assert.DoesNotContain("rbPink", colours);
            Assert.DoesNotContain("rbCustomColor", colours);

            phone.Send("tap 1");
            var list = phone.Screen("LEDPage");
            phone.Send("tap " + Phone.Number(list, @"\[(\d+)\] RoundedBox")).Screen("ColorFixePage");
            phone.Send(@"tap ""Mode Animation""");
            effects = phone.Screen("ColorAnimatedPage");
            Assert.Contains("lvAnimationsView 7 rows", effects);
            Assert.Contains("\"Simple\"", effects);
            Assert.DoesNotContain("\"Aurora\"", effects);
            // This lamp's own list: Comet goes out with its defaults, not with the other lamp's choice.
            phone.Send("tap " + Phone.Number(effects, @"\[(\d+)\] row \d+\n\s+Label ""Comet""")).Expect("8041: on, effect 22 2 32 0 0");
        }
    }
}
