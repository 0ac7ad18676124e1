/*
 * Checks the business library directly, with no app process: the mesh date and time-range byte
 * encodings against hand-worked bytes and back, the device manager's group slots, the sort order
 * of scan results, and the loading of the colour and effect catalogs. The device manager is
 * reached through GetInstance, so its state outlives a single test; that test empties it both
 * before and after it runs. The alias names the Animation class inside the namespace of the same
 * name.
 */
using System;
using System.Linq;
using Priravex.BusinessLibrary.Devices;
using Priravex.BusinessLibrary.Mesh;
using Xunit;
using Catalogs = Priravex.BusinessLibrary.Animation.Animation;

namespace Priravex.Tests
{
    public class BusinessLibraryTests
    {
        [Fact]
        public void DateTimeEncodingMatchesHandWorkedBytesAndRoundTrips()
        {
            // Friday 15 March 2024, 13:47:30
            var when = new DateTime(2024, 3, 15, 13, 47, 30);
            // The encoding is five bytes long, and decoding it must give back the exact same
            // DateTime.
            var bytes = MeshHelper.EncodeDateTime(when);
            Assert.Equal(new byte[] { 0x18, 0x37, 0xD6, 0xDE, 0xF0 }, bytes);
            Assert.Equal(when, MeshHelper.DecodeDateTime(bytes));
            // A four-byte input, one byte short of an encoding, decodes to DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, MeshHelper.DecodeDateTime(new byte[4]));
        }

        [Fact]
        public void TimeRangeEncodingMatchesHandWorkedBytesAndRoundTrips()
        {
            var range = new TimeRangePriravex(8, 30, 12, 0, 14, 0, 18, 45);
            var bytes = MeshHelper.EncodeTimeRange(range, 5);
            Assert.Equal(new byte[] { 0x4C, 0xC9, 0x05, 0x43, 0x85 }, bytes);

            // The decoder is given the five encoded bytes behind one leading byte, and it reads
            // back both the index 5 and both spans.
            var decoded = MeshHelper.GetTimeRange(new byte[] { 0x4F }.Concat(bytes).ToArray());
            Assert.Equal(5, decoded.Key);
            Assert.Equal("08:30 - 12:00", decoded.Value.Time1ToString());
            Assert.Equal("14:00 - 18:45", decoded.Value.Time2ToString());
            // Five zero bytes give no range, and the key comes back as -1.
            Assert.Equal(-1, MeshHelper.GetTimeRange(new byte[5]).Key);
        }

        [Fact]
        public void DeviceManagerFillsGroupSlotsAndRemovesGroupsFromMembers()
        {
            var manager = DeviceManager.GetInstance();
            // The manager is shared, so devices left over from an earlier test are cleared first.
            manager.RemoveAll();
            var device = new SingleDevice(0x801a, "");
            Assert.True(manager.AddDevice(ref device));
            Assert.Equal("BLA-1a", device.Name);

            // The result is the slot actually filled: slot 0 is free and is filled, while the next
            // request for slot 0 falls through to slot 1.
            Assert.Equal(0, manager.AddGroupToDevice(0x801a, 0, 1));
            Assert.Equal(1, manager.AddGroupToDevice(0x801a, 0, 2));
            // A group the device already holds is refused with -1.
            Assert.Equal(-1, manager.AddGroupToDevice(0x801a, 0, 2));
            Assert.Equal(3, manager.AddGroupToDevice(0x801a, 3, 4));
            // Slots 0, 1 and 3 are now taken, so 2 is the first free one.
            Assert.Equal(2, device.GetFirstGroupSlotAvailableIndex());

            manager.AddGroup(1);
            var removed = manager.RemoveGroup(1);
            // Removing group 1 reports each member as a device id and slot pair; here that is only
            // slot 0 of the one device, which becomes free again.
            Assert.Equal(new[] { new System.Collections.Generic.KeyValuePair<int, int>(0x801a, 0) }, removed);
            Assert.Equal(0, device.GetFirstGroupSlotAvailableIndex());
            Assert.Null(manager.GetDevice(1));
            manager.RemoveAll();
        }

        [Fact]
        public void ScanResultsSortByLowestHopCountThenStrongestSignal()
        {
            var results = new System.Collections.Generic.List<ScanInfo> { new ScanInfo("far", -40, 1, 3), new ScanInfo("weak", -70, 2, 1), new ScanInfo("best", -40, 3, 1) };
            results.Sort();
            // "best" and "weak" tie on the last argument, 1, and -40 outranks -70; "far" has 3
            // there, so it comes last despite its -40.
            Assert.Equal(new[] { "best", "weak", "far" }, results.Select(r => r.m_uuid));
        }

        [Fact]
        public void InitXmlLoadsBothCatalogsAndEveryEffectParses()
        {
            Catalogs.InitXml();
            Assert.NotEmpty(Catalogs.Colors);
            Assert.All(Catalogs.Effects, meta =>
            {
                var effect = Effect.FromEffectMeta(meta);
                Assert.True(effect.IsAnimation());
                Assert.Equal(4, meta.parameters.Length);
            });
            // The catalog holds both V2 and non-V2 effects.
            Assert.Contains(Catalogs.Effects, meta => meta.V2);
            Assert.Contains(Catalogs.Effects, meta => !meta.V2);
        }
    }
}
