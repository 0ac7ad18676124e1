/*
 * Checks that logging in with a network code lists only that network's lamps, each under a
 * shortened name. The test builds a Phone from the lamp JSON, logs in with the code, waits for the
 * device list and inspects the screen text it returns.
 */
using Xunit;

namespace Priravex.Tests
{
    public class StartJobTests
    {
        // Two lamps of the network ABCD1234 and one of another network, not associated with it.
        const string Lamps = @"[
  { ""name"": ""BLA-LED-0002A"", ""address"": ""00:1A:7D:DA:80:2A"", ""uuid"": ""6f1c2a40-802a-4c3e-9a51-0d2f8e7b1201"", ""network"": ""ABCD1234C"", ""id"": 32810,
    ""type"": ""X1"", ""firmware"": [2, 16], ""power"": 1, ""effect"": [32, 0, 255, 0, 0], ""groups"": [0, 0, 0, 0] },
  { ""name"": ""BLA-LED-0002B"", ""address"": ""00:1A:7D:DA:80:2B"", ""uuid"": ""6f1c2a40-802b-4c3e-9a51-0d2f8e7b1202"", ""network"": ""ABCD1234C"", ""id"": 32811,
    ""type"": ""V2"", ""firmware"": [1, 16], ""power"": 0, ""effect"": [16, 255, 2, 0, 0], ""groups"": [0, 0, 0, 0] },
  { ""name"": ""BLA-LED-0002C"", ""address"": ""00:1A:7D:DA:80:2C"", ""uuid"": ""6f1c2a40-802c-4c3e-9a51-0d2f8e7b1203"", ""network"": ""OTHERNETC"", ""id"": 32812,
    ""type"": ""X1"", ""firmware"": [2, 16], ""power"": 1, ""effect"": [32, 255, 0, 0, 0], ""groups"": [0, 0, 0, 0] }
]";

        [Fact]
        public void ScanningTheNetworksCodeListsItsLampsByName()
        {
            using var phone = new Phone(Lamps).LogIn("ABCD1234");
            // Waiting for exactly two rows means the scan has settled with only the two ABCD1234C
            // lamps; the OTHERNETC lamp must not add a third.
            var list = phone.Screen("ListView devicesView 2 rows", 90);
            // The expected label shortens the name: "BLA-LED-0002A" is shown as "BLA-2a".
            Assert.Contains("Label \"BLA-2a\"", list);
            Assert.Contains("Label \"BLA-2b\"", list);
            // The other network's lamp is checked under the short form its name would take.
            Assert.DoesNotContain("BLA-2c", list);
        }
    }
}
