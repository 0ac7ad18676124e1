// Stand-in for the mesh library's MeshService: the bridge to the simulated lamps (Lamps.cs) over the Bluetooth stand-in.
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.OS;

namespace Com.Csr.Mesh
{
    // Calls may come from any thread; the work is done on the main loop, and messages go to the handler
    // given in SetHandler (the Java side of renlaraMesh).
    public class MeshService : Service
    {
        // Bridge and association messages carry the app's own codes; the status ones are translated by renlaraMesh.
        internal const int MessageLeConnected = 1, MessageLeDisconnected = 2, MessageDeviceAppearance = 100, MessageDeviceDiscovered = 101,
            MessageDeviceAssociated = 102, MessageAssociatingDevice = 217, MessageDataReceived = 300, MessageGroupIds = 301, MessageDeviceHeard = 302;
        const long RadioDelay = 50, ConnectDelay = 300, HearPeriod = 3000, AssociationStep = 200;

        internal static MeshService Current;
        static int messageId;
        readonly Action hear;
        Handler handler;
        BluetoothAdapter.ILeScanCallback scanCallback;
        string passPhrase;
        bool discoveryFilter, listening = true, continuousScan, seeking;
        int nextDeviceId = 1;
        Lamp bridge;

        public MeshService()
        {
            Current = this;
            hear = Hear;
        }

        public class LocalBinder : Binder
        {
            internal LocalBinder(MeshService service)
            {
                Service = service;
            }

            public MeshService Service { get; }
        }

        public override IBinder OnBind(Intent intent) => new LocalBinder(this);

        public int TTL { get; set; } = 255;

        static void Run(Action action) => Lamp.Loop.Post(action);

        public void SetDeviceDiscoveryFilterEnabled(bool enabled) => Run(() => discoveryFilter = enabled);

        public void SetMeshListeningMode(bool listening, bool relay) => Run(() => this.listening = listening);

        public void SetHandler(Handler handler) => Run(() => this.handler = handler);

        public void SetLeScanCallback(BluetoothAdapter.ILeScanCallback callback) => Run(() => scanCallback = callback);

        public void SetNetworkPassPhrase(string passPhrase) => Run(() => this.passPhrase = passPhrase);

        public void SetNextDeviceId(int deviceId) => Run(() => nextDeviceId = deviceId);

        public void SetContinuousLeScanEnabled(bool enabled) => Run(() =>
        {
            continuousScan = enabled;
            Scan();
        });

        // Scans with the app's callback, which hands each advert back to ProcessMeshAdvert; the first lamp heard becomes the bridge.
        public void AutoConnect(int numConnections, long scanPeriodMillis, long scanIntervalMillis, int attemptsPerDevice) => Run(() =>
        {
            seeking = bridge == null;
            if (bridge != null)
                Send(MessageLeConnected);
            Scan();
        });

        public void ConnectBridge(BluetoothDevice device) => Run(() =>
        {
            var lamp = Lamp.All.FirstOrDefault(l => l.InRange && l.Address == device.Address);
            if (lamp != null)
                Connect(lamp);
        });

        public void DisconnectBridge() => Run(() => Disconnect(null));

        public void DisconnectBridge(string address) => Run(() => Disconnect(address));

        public bool ProcessMeshAdvert(BluetoothDevice device, byte[] scanRecord, int rssi)
        {
            if (scanRecord == null || scanRecord.Length < 7 || scanRecord[5] != 0xF1 || scanRecord[6] != 0xFE)
                return false;
            var lamp = Lamp.All.FirstOrDefault(l => l.InRange && l.Address == device.Address);
            if (seeking && lamp != null)
                Connect(lamp);
            return true;
        }

        public void AssociateDevice(int uuidHash, long authorizationCode, bool authorizationCodeKnown) => Run(() =>
        {
            var lamp = Lamp.All.FirstOrDefault(l => l.InRange && l.Network == null && l.UuidHash == uuidHash);
            if (bridge == null || lamp == null || passPhrase == null)
                return;
            var (network, deviceId) = (passPhrase, nextDeviceId++);
            for (var step = 1; step <= 5; step++)
            {
                var progress = step * 20;
                Send(MessageAssociatingDevice, b => { b.PutInt("PROGRESSINFO", progress); b.PutInt("UUIDHASH31", uuidHash); }, step * AssociationStep);
            }
            Lamp.Loop.PostDelayed(() =>
            {
                lamp.Join(network, deviceId);
                Send(MessageDeviceAssociated, b => { b.PutInt("DEVICEID", deviceId); b.PutInt("UUIDHASH31", uuidHash); });
            }, 6 * AssociationStep);
        });

        // Sends to a lamp id or a group id through the bridge; each lamp of the network that it reaches runs deliver,
        // whose result, when not null, is the lamp's reply.
        internal static int Transmit(int destination, Func<Lamp, byte[]> deliver)
        {
            var service = Current;
            Lamp.Loop.PostDelayed(() =>
            {
                if (service.bridge == null)
                    return;
                foreach (var lamp in Lamp.All.Where(l => l.InMesh(service.passPhrase) && (l.Id == destination || destination != 0 && l.Groups.Contains(destination))).ToList())
                {
                    var from = lamp.Id;
                    var reply = deliver(lamp);
                    if (reply != null)
                        service.Send(MessageDataReceived, b => { b.PutInt("DEVICEID", from); b.PutByteArray("DATA", reply); });
                }
            }, RadioDelay);
            return Interlocked.Increment(ref messageId);
        }

        internal void ReportGroups(Lamp lamp) =>
            Send(MessageGroupIds, b => { b.PutInt("DEVICEID", lamp.Id); b.PutByteArray("GROUPS", lamp.Groups.Select(g => (byte)g).ToArray()); });

        void Send(int what, Action<Bundle> fill = null, long delayMillis = 0)
        {
            var msg = new Message { What = what };
            fill?.Invoke(msg.Data);
            Lamp.Loop.PostDelayed(() => handler?.SendMessage(msg), delayMillis);
        }

        void Scan()
        {
            if (scanCallback == null)
                return;
            if (seeking || continuousScan)
                BluetoothAdapter.DefaultAdapter.StartLeScan(scanCallback);
            else
                BluetoothAdapter.DefaultAdapter.StopLeScan(scanCallback);
        }

        void Connect(Lamp lamp)
        {
            seeking = false;
            bridge = lamp;
            Scan();
            Send(MessageLeConnected, null, ConnectDelay);
            Lamp.Loop.RemoveCallbacks(hear);
            Lamp.Loop.PostDelayed(hear, ConnectDelay + 500);
        }

        void Disconnect(string address)
        {
            seeking = false;
            Scan();
            if (bridge == null || address != null && address != bridge.Address)
                return;
            bridge = null;
            Lamp.Loop.RemoveCallbacks(hear);
            Send(MessageLeDisconnected);
        }

        // While a bridge is up the lamps of the network are heard, and with the discovery filter on the unassociated ones too.
        void Hear()
        {
            if (!BluetoothAdapter.DefaultAdapter.IsEnabled || !bridge.InRange)
            {
                Disconnect(null);
                return;
            }
            foreach (var lamp in Lamp.All.Where(l => l.InRange))
            {
                if (listening && lamp.InMesh(passPhrase))
                {
                    Send(MessageDeviceHeard, b => b.PutInt("DEVICEID", lamp.Id));
                    ReportGroups(lamp);
                }
                else if (discoveryFilter && lamp.Network == null)
                {
                    var uuidHash = lamp.UuidHash;
                    Send(MessageDeviceDiscovered, b => { b.PutParcelable("UUID", new ParcelUuid(Java.Util.UUID.FromString(lamp.Uuid))); b.PutInt("UUIDHASH31", uuidHash); b.PutInt("RSSI", lamp.Rssi); });
                    Send(MessageDeviceAppearance, b => { b.PutByteArray("APPEARANCE", lamp.Appearance); b.PutString("SHORTNAME", lamp.Name); b.PutInt("UUIDHASH31", uuidHash); });
                }
            }
            Lamp.Loop.PostDelayed(hear, HearPeriod);
        }
    }
}
