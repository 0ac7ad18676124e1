/*
 * Forwards light commands to Com.Csr.Mesh.LightModelApi, narrowing values to sbyte for the
 * binding.
 */
using Xamarin.Forms;
using Priravex.BusinessLibrary.Mesh;

namespace Priravex.Droid.Mesh
{
	public class LightModelApiDroid : ILightModelApi
	{
		public int GetState(int deviceId)
		{
			return Com.Csr.Mesh.LightModelApi.GetState(deviceId);
		}
		public int SetColorTemperature(int deviceId, int temperature, int duration)
		{
			return Com.Csr.Mesh.LightModelApi.SetColorTemperature(deviceId, temperature, duration);
		}

		public int SetLevel(int deviceId, int level, bool acknowledged)
		{
			// The sbyte cast keeps the low 8 bits, so a level of 200 arrives as -56 with the same
			// bit pattern.
			return Com.Csr.Mesh.LightModelApi.SetLevel(deviceId, (sbyte)level, acknowledged);
		}

		public int SetRgb(int deviceId, byte red, byte green, byte blue, byte level, int duration, bool acknowledged)
		{
			return Com.Csr.Mesh.LightModelApi.SetRgb(deviceId, (sbyte)red, (sbyte)green, (sbyte)blue, (sbyte)level, duration, acknowledged);
		}
	}
}
