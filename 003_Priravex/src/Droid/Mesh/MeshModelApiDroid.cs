/*
 * Bridges mesh service callbacks to the shared mesh model and back. MeshHandler calls GetInstance
 * and then the discovery, appearance, association and progress methods, and each of these wraps
 * its arguments in event args and raises the matching event. Calls from shared code, such as
 * association, bridge connection and scan settings, go to MainActivity's m_meshService.
 * Association sets the next device id before it asks the service to associate.
 */
using System;
using Android.Util;
using Xamarin.Forms;
using Priravex.BusinessLibrary.Mesh;
using Priravex.BusinessLibrary.Mesh.Events;

[assembly: Dependency(typeof(Priravex.Droid.Mesh.MeshModelApiDroid))]

namespace Priravex.Droid.Mesh
{
    public class MeshModelApiDroid : IMeshModelApi
    {
        private Android.Content.Context m_context = null;
        private MainActivity m_activity = null;
        /// <summary>
        /// GetInstance and every constructor call set this field, so the most recently constructed
        /// object receives MeshHandler's callbacks.
        /// </summary>
        private static MeshModelApiDroid instance = null;

        public static MeshModelApiDroid GetInstance()
        {
            if (instance == null)
            {
                instance = new MeshModelApiDroid();
            }
            return instance;
        }

        public event EventHandler<DeviceDiscoveredEventArgs> onDiscoverNewDevice;
        /// <summary>
        /// Device ids are counted from 0x8000 (32768), and AssociateDevice updates this value
        /// before each association.
        /// </summary>
        int nextDeviceId = 0x8000;

        /// <summary>
        /// These events start with an empty delegate so the raise methods below need no null check;
        /// onDiscoverNewDevice has none and is checked instead.
        /// </summary>
        public event EventHandler<DeviceAssociatedEventArgs> onAssociateDevice = delegate { };

        public event EventHandler<DeviceAppearedEventArgs> onDiscoverAppearedDevice = delegate { };

        public event EventHandler<DeviceAssociatingUpdateEventArgs> onAssociatingUpdate = delegate { };

        public MeshModelApiDroid()
        {
            m_context = Forms.Context;
            m_activity = (MainActivity)m_context;
            instance = this;
        }

        public void DiscoveredDevice(String uuid, int uuidHash, int rssi, int ttl)
        {
            DeviceDiscoveredEventArgs e = new DeviceDiscoveredEventArgs(uuid, uuidHash, rssi, ttl);

            if (onDiscoverNewDevice != null)
            {
                onDiscoverNewDevice(this, e);
            }
        }

        public void SetNetworkPassPhrase(String password)
        {
            m_activity.Network = password;
        }

        public void AssociateDevice(int uuidHash, long authorizationCode, bool authorizationCodeKnown, string shortName)
        {
            // A null name, "?" or "bridge" in any casing falls through to the counter instead.
            if (shortName != null && shortName != "?" && shortName.ToLower () != "bridge")
            {
                string splittedUUID = uuidHash.ToString();
                // The id comes from the name's last three characters read as hex. For example,
                // "Lamp1A2" gives 0x1A2 = 418, so the id is 0x81A2 = 33186. A name shorter than
                // three characters makes Substring throw, and non-hex characters make Parse throw.
                splittedUUID = shortName.Substring(shortName.Length - 3);

              nextDeviceId = (Int32.Parse(
                                splittedUUID,
                              System.Globalization.NumberStyles.HexNumber) + 0x8000);
                
              
            }
            else
            {
              // Without a usable name the previous id plus one is used, so 0x8000 becomes 0x8001.
              nextDeviceId++;
            }

        m_activity.m_meshService.SetNextDeviceId(nextDeviceId);
        // The caller's authorization code is passed on to the mesh service.
        m_activity.m_meshService.AssociateDevice(uuidHash, authorizationCode, authorizationCodeKnown);
        }

        public void SetDeviceDiscoveryFilterEnabled(bool enabled)
        {
            m_activity.m_meshService.SetDeviceDiscoveryFilterEnabled(enabled);
        }

        public void AssociatedDevice(int deviceId, int deviceHash)
        {
            DeviceAssociatedEventArgs e = new DeviceAssociatedEventArgs(deviceId, deviceHash);

            onAssociateDevice(this, e);
        }

        public void NewAppearence (int uuidHash, byte[] appearance, string shortName)
        {
            DeviceAppearedEventArgs e = new DeviceAppearedEventArgs (uuidHash, appearance, shortName);

            onDiscoverAppearedDevice (this, e);
        }

        public void UpdateAssociatingDevice (int uuidHash, int stepsCompleted, int totalSteps)
        {
            DeviceAssociatingUpdateEventArgs e = new DeviceAssociatingUpdateEventArgs (uuidHash, stepsCompleted, totalSteps);

            onAssociatingUpdate (this, e);
        }

      public void DisconnectBridge()
      {
        // Both bridge calls do nothing until MainActivity holds a bridge in m_bridge.
        if (m_activity.m_bridge != null)
        {
          m_activity.m_meshService.DisconnectBridge();
        }
      }

      public void ConnectBridge()
      {
        if (m_activity.m_bridge != null)
        {
          m_activity.m_meshService.ConnectBridge(m_activity.m_bridge);
        }
      }

      public void SetContinuousLeScanEnabled(bool enabled)
      {
                m_activity.m_meshService.SetContinuousLeScanEnabled(enabled);
        }
  }
}
