/*
 * Mesh network contract for finding and associating devices. Events report discovery, appearance,
 * association progress and results, while the methods set the pass phrase, associate by uuid hash,
 * switch discovery filtering and continuous scanning on or off, and connect or disconnect the
 * bridge.
 */
using Priravex.BusinessLibrary.Mesh.Events;
using System;

namespace Priravex.BusinessLibrary.Mesh
{
    public interface IMeshModelApi
    {
        event EventHandler<DeviceAssociatedEventArgs> onAssociateDevice;
        event EventHandler<DeviceDiscoveredEventArgs> onDiscoverNewDevice;
        event EventHandler<DeviceAppearedEventArgs> onDiscoverAppearedDevice;
        event EventHandler<DeviceAssociatingUpdateEventArgs> onAssociatingUpdate;

        void SetNetworkPassPhrase(String password);

        void AssociateDevice(int uuidHash, long authorizationCode, bool authorizationCodeKnown, String shortName);

        void SetDeviceDiscoveryFilterEnabled(bool enabled);

        void DisconnectBridge();

        void ConnectBridge();

        void SetContinuousLeScanEnabled(bool enabled);
    }

}
