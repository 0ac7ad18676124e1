/*
 * Android implementation of IConfigModelApi, registered with the Xamarin.Forms DependencyService.
 * ResetDevice passes the device id to Com.Csr.Mesh.ConfigModelApi, and construction needs
 * Forms.Context to be a MainActivity.
 */
using Android.Content;
using Xamarin.Forms;
using Priravex.BusinessLibrary.Mesh;
using Priravex.Droid;

[assembly: Dependency(typeof(Priravex.iOS.Mesh.ConfigModelApiDroid))]

namespace Priravex.iOS.Mesh
{
  public class ConfigModelApiDroid : IConfigModelApi
  {
    private Context _context = null;
    private MainActivity _activity = null;

    public void ResetDevice(int deviceId)
    {
      Com.Csr.Mesh.ConfigModelApi.ResetDevice(deviceId);
    }

    public ConfigModelApiDroid()
    {
      _context = Forms.Context;
      _activity = (MainActivity)_context;
    }
  }
}
