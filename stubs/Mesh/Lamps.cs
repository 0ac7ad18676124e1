// The simulated lamps that the mesh replacement commands: read from lamps.json or $PRIRAVEX_LAMPS, each prints what a person in the room sees.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Android.Bluetooth;
using Android.OS;
using Priravex.BusinessLibrary.Devices;
using Priravex.BusinessLibrary.Mesh;

namespace Com.Csr.Mesh
{
    // The JSON properties are a lamp's state at start; the fields are what it is told during the run.
    // It answers MeshHelper's vendor commands (six bytes after 0x10 0x06) with six bytes whose first is the type.
    internal sealed class Lamp
    {
        internal static readonly Handler Loop = new Handler();
        internal static List<Lamp> All;
        static readonly byte[] PowerBytes = { 0x00, 0x01, 0x02, 0x81, 0x80 };
        const long SchedulePeriod = 5000;

        byte[] effect;
        TimeSpan clock;
        string shown;
        BluetoothDevice device;
        readonly Dictionary<int, byte[]> stored = new Dictionary<int, byte[]>(), specialDays = new Dictionary<int, byte[]>();
        readonly Dictionary<int, byte> weekDays = new Dictionary<int, byte>();
        readonly Dictionary<int, TimeRangePriravex> weeklyRanges = new Dictionary<int, TimeRangePriravex>(), specialRanges = new Dictionary<int, TimeRangePriravex>();

        public string Name { get; set; }
        public string Address { get; set; }
        public string Uuid { get; set; }
        public string Network { get; set; }
        public int Id { get; set; }
        public string Type { get; set; }
        public int[] Firmware { get; set; }
        public int Power { get; set; }
        public int[] Effect { get => effect.Select(b => (int)b).ToArray(); set => effect = value.Select(v => (byte)v).ToArray(); }
        public int[] Groups { get; set; } = new int[4];
        // Special days k = 0, 1...: effect slot, yy, mm, dd.
        public int[][] SpecialDays
        {
            get => specialDays.Values.Select(d => d.Select(b => (int)b).ToArray()).ToArray();
            set { for (var k = 0; k < value.Length; k++) specialDays[k] = value[k].Select(v => (byte)v).ToArray(); }
        }
        public bool InRange { get; set; } = true;
        // Seconds after the start at which the lamp goes out of range (0: it stays).
        public int Leaves { get; set; }
        public int Rssi { get; set; } = -60;
        // Minutes the lamp's clock runs ahead of the phone's.
        public int Clock { get => (int)clock.TotalMinutes; set => clock = TimeSpan.FromMinutes(value); }

        internal int UuidHash => BitConverter.ToInt32(SHA256.HashData(Guid.Parse(Uuid).ToByteArray()), 0) & 0x7FFFFFFF;

        internal byte[] Appearance => new byte[] { 0x00, 0x00, (byte)(Type == "X1" ? 1 : 2) };

        internal bool InMesh(string passPhrase) => InRange && Network != null && Network == passPhrase;

        [ModuleInitializer]
        internal static void Load()
        {
            var path = Environment.GetEnvironmentVariable("PRIRAVEX_LAMPS");
            All = JsonSerializer.Deserialize<List<Lamp>>(File.ReadAllText(string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "lamps.json") : path),
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            foreach (var lamp in All)
            {
                lamp.shown = lamp.Look();
                if (lamp.Leaves > 0)
                    Loop.PostDelayed(() => lamp.InRange = false, lamp.Leaves * 1000L);
                // Android's BluetoothAdapter has no Advertisers list. In the stub, scans report
                // the records added here.
                lock (BluetoothAdapter.Advertisers)
                    BluetoothAdapter.Advertisers.Add(lamp.Advert);
            }
            Loop.PostDelayed(FollowSchedules, SchedulePeriod);
        }

        static void FollowSchedules()
        {
            All.ForEach(l => l.Show());
            Loop.PostDelayed(FollowSchedules, SchedulePeriod);
        }

        // Flags, the mesh service UUID 0xFEF1 (0xF1 0xFE at [5] and [6]) and the complete name.
        (BluetoothDevice, int, byte[])? Advert()
        {
            // Android's BluetoothDevice has no public constructor and comes from the adapter,
            // while the stubbed one is built from an address and a name.
            device ??= new BluetoothDevice(Address, Name);
            var record = new byte[] { 2, 0x01, 0x06, 3, 0x03, 0xF1, 0xFE, (byte)(Name.Length + 1), 0x09 }.Concat(Encoding.ASCII.GetBytes(Name)).ToArray();
            return InRange ? (device, Rssi, record) : null;
        }

        internal void Join(string network, int id)
        {
            (Network, Id) = (network, id);
            Console.WriteLine($"lamp {Name}: joined network as {Id:x}");
        }

        internal void Reset()
        {
            (Network, Id, Groups) = (null, 0, new int[4]);
            weekDays.Clear();
            weeklyRanges.Clear();
            specialDays.Clear();
            specialRanges.Clear();
            Console.WriteLine($"lamp {Name}: left network");
        }

        internal byte[] Command(byte[] data)
        {
            if (data.Length < 8 || data[0] != 0x10 || data[1] != 0x06)
                return null;
            var b = data.Skip(2).Take(6).ToArray();
            var args = b.Skip(1).ToArray();
            switch (b[0])
            {
                case 0x01:
                    return new byte[] { 0x41, 0, (byte)Firmware[0], (byte)Firmware[1], Appearance[2], PowerBytes[Power] };
                case 0x02:
                    Power = b[1] < PowerBytes.Length ? b[1] : Power;
                    break;
                case 0x03:
                case 0x16:
                    effect = args;
                    break;
                case 0x04:
                    return Reply(b[1] == 0 ? 0x44 : 86 + b[1], b[1] == 0 ? effect : stored.GetValueOrDefault(b[1], new byte[5]));
                case 0x05:
                    try
                    {
                        clock = MeshHelper.DecodeDateTime(args) - DateTime.Now;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                    }
                    break;
                case 0x06:
                    return Reply(0x46, MeshHelper.EncodeDateTime(DateTime.Now + clock));
                case 0x09:
                    weekDays[b[1]] = b[2];
                    break;
                case 0x0A:
                    return Reply(0x4A, new byte[] { b[1], weekDays.GetValueOrDefault(b[1]) });
                case 0x0B:
                    specialDays[b[1]] = args.Skip(1).ToArray();
                    break;
                case 0x0C:
                    return Reply(0x4C, new[] { b[1] }.Concat(specialDays.GetValueOrDefault(b[1], new byte[4])));
                case 0x0D:
                    if (b[1] == 0xFF)
                    {
                        specialDays.Clear();
                        specialRanges.Clear();
                    }
                    specialDays.Remove(b[1]);
                    specialRanges.Remove(b[1]);
                    break;
                case 0x0E:
                case 0x10:
                    var range = MeshHelper.GetTimeRange(b);
                    (b[0] == 0x0E ? weeklyRanges : specialRanges)[range.Key] = range.Value;
                    break;
                case 0x0F:
                case 0x11:
                    var ranges = b[0] == 0x0F ? weeklyRanges : specialRanges;
                    return Reply(b[0] + 0x40, MeshHelper.EncodeTimeRange(ranges.GetValueOrDefault(b[1]) ?? new TimeRangePriravex(), b[1]));
                case 0x15:
                    if (args.SequenceEqual(new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89 }))
                        Reset();
                    break;
                default:
                    if (b[0] >= 0x17)
                        stored[b[0] - 0x16] = args;
                    break;
            }
            Show();
            return null;
        }

        static byte[] Reply(int type, IEnumerable<byte> bytes) => new[] { (byte)type }.Concat(bytes).Concat(new byte[5]).Take(6).ToArray();

        // In calendar mode: today's special day, else the weekly group whose day mask (bit 0 Sunday) holds today,
        // lit with its stored effect inside its time ranges.
        byte[] Scheduled()
        {
            var now = DateTime.Now + clock;
            var day = specialDays.FirstOrDefault(d => d.Value[1] == now.Year - 2000 && d.Value[2] == now.Month && d.Value[3] == now.Day);
            var week = weekDays.FirstOrDefault(w => (w.Value >> (int)now.DayOfWeek & 1) != 0);
            var (slot, range) = day.Value != null ? (day.Value[0], specialRanges.GetValueOrDefault(day.Key))
                : week.Value != 0 ? (week.Key + 1, weeklyRanges.GetValueOrDefault(week.Key)) : (0, null);
            var m = TimeRangePriravex.GetMinute(now.Hour, now.Minute);
            bool Within(int h1, int m1, int h2, int m2) => TimeRangePriravex.GetMinute(h1, m1) <= m && m < TimeRangePriravex.GetMinute(h2, m2);
            return range != null && (Within(range.Start1Hour, range.Start1Minute, range.End1Hour, range.End1Minute)
                || Within(range.Start2Hour, range.Start2Minute, range.End2Hour, range.End2Minute)) ? stored.GetValueOrDefault(slot, effect) : null;
        }

        string Look()
        {
            var fx = (PowerMode)Power switch
            {
                PowerMode.ON or PowerMode.TMP_ON => effect,
                PowerMode.CALENDAR => Scheduled(),
                _ => null
            };
            return fx == null ? "off" : "on, " + (fx[0] == 0x20 ? $"colour {fx[1]} {fx[2]} {fx[3]}"
                : fx[0] == 0x10 ? "colour " + ((BasicColor)fx[2]).ToString().ToLowerInvariant().Replace('_', ' ')
                : $"effect {fx[0]:X2} {fx[1]} {fx[2]} {fx[3]} {fx[4]}");
        }

        void Show()
        {
            var look = Look();
            if (look != shown)
                Console.WriteLine($"lamp {Name} {(Id != 0 ? Id.ToString("x") : "-")}: {shown = look}");
        }
    }
}
