// Stand-in for the mesh library's model APIs (data, group, light, config), sent through MeshService to the simulated lamps.
namespace Com.Csr.Mesh
{
    // Each call returns the id of the mesh message it sends.
    public static class DataModelApi
    {
        public static int SendData(int deviceId, byte[] data, bool acknowledged) => MeshService.Transmit(deviceId, lamp => lamp.Command(data));
    }

    // A lamp keeps one set of four group slots for all its models, and prints them when they change.
    public static class GroupModelApi
    {
        public static int SetModelGroupId(int deviceId, int modelNo, int groupIndex, int instance, int groupId) =>
            MeshService.Transmit(deviceId, lamp =>
            {
                if (groupIndex >= 0 && groupIndex < lamp.Groups.Length && lamp.Groups[groupIndex] != groupId)
                {
                    lamp.Groups[groupIndex] = groupId;
                    System.Console.WriteLine($"lamp {lamp.Name} {lamp.Id:x}: groups {string.Join(" ", lamp.Groups)}");
                }
                return null;
            });

        public static int GetModelGroupId(int deviceId, int modelNo, int groupIndex) => GetNumModelGroupIds(deviceId, modelNo);

        public static int GetNumModelGroupIds(int deviceId, int modelNo) => MeshService.Transmit(deviceId, lamp =>
        {
            MeshService.Current.ReportGroups(lamp);
            return null;
        });
    }

    // The light model reaches the same lamp state as the vendor commands; it has no reply the app reads.
    public static class LightModelApi
    {
        public static int GetState(int deviceId) => MeshService.Transmit(deviceId, lamp => null);

        public static int SetColorTemperature(int deviceId, int temperature, int duration) => MeshService.Transmit(deviceId, lamp => null);

        public static int SetLevel(int deviceId, sbyte level, bool acknowledged) =>
            MeshService.Transmit(deviceId, lamp => lamp.Command(new byte[] { 0x10, 0x06, 0x02, (byte)(level == 0 ? 0 : 1), 0, 0, 0, 0 }));

        public static int SetRgb(int deviceId, sbyte red, sbyte green, sbyte blue, sbyte level, int duration, bool acknowledged) =>
            MeshService.Transmit(deviceId, lamp => lamp.Command(new byte[] { 0x10, 0x06, 0x03, 0x20, (byte)red, (byte)green, (byte)blue, 0 }));
    }

    public static class ConfigModelApi
    {
        public static int ResetDevice(int deviceId) => MeshService.Transmit(deviceId, lamp =>
        {
            lamp.Reset();
            return null;
        });
    }
}
