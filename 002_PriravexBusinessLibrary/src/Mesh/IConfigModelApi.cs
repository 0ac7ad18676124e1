/*
 * Configuration-model calls; the only one declared resets a device identified by an int id.
 */
namespace Priravex.BusinessLibrary.Mesh
{
    public interface IConfigModelApi
    {
        void ResetDevice(int deviceId);
    }

}
