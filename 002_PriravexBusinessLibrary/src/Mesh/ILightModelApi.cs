/*
 * Light control by device id: RGB with level and duration, level alone, color temperature, and a
 * state request, each returning an int.
 */
namespace Priravex.BusinessLibrary.Mesh
{
    public interface ILightModelApi
    {
        int SetRgb(int deviceId, byte red, byte green, byte blue, byte level, int duration, bool acknowledged);

        int SetLevel(int deviceId, int level, bool acknowledged);

        int SetColorTemperature(int deviceId, int temperature, int duration);

        int GetState(int deviceId);
    }

}
