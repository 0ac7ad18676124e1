/*
 * Android implementation of IGroupModelApi, registered with the Xamarin.Forms DependencyService.
 * Each method passes its arguments unchanged to the matching static in Com.Csr.Mesh.GroupModelApi
 * and returns that call's result.
 */
using Xamarin.Forms;
using Priravex.BusinessLibrary.Mesh;

[assembly: Dependency(typeof(Priravex.Droid.Mesh.GroupModelApiDroid))]

namespace Priravex.Droid.Mesh
{
	public class GroupModelApiDroid : IGroupModelApi
	{
		private Android.Content.Context _context = null;
		private MainActivity _activity = null;

		public int GetModelGroupId(int deviceId, int modelNo, int groupIndex)
		{
			return Com.Csr.Mesh.GroupModelApi.GetModelGroupId(deviceId, modelNo, groupIndex);
		}

		public int GetNumModelGroupIds(int deviceId, int modelNo)
		{
			return Com.Csr.Mesh.GroupModelApi.GetNumModelGroupIds(deviceId, modelNo);
		}
      public int SetModelGroupId(int deviceId, int modelNo, int groupIndex, int instance, int groupId)
      {
            return Com.Csr.Mesh.GroupModelApi.SetModelGroupId(deviceId, modelNo, groupIndex, instance, groupId);
      }

      /// <summary>
      /// Forms.Context must be a MainActivity when this object is constructed, or the cast throws
      /// InvalidCastException.
      /// </summary>
      public GroupModelApiDroid ()
		{
			_context = Forms.Context;
			_activity = (MainActivity)_context;
		}
	}
}
