/*
 * Mesh data-model contract: one call sends raw bytes to a device and returns an int, and events
 * report discovered devices and groups as well as responses to data requests.
 */
using Priravex.BusinessLibrary.Mesh.Events;
using System;

namespace Priravex.BusinessLibrary.Mesh
{

    public interface IDataModelApi
    {
        int SendData(int deviceId, byte[] data, bool acknowledged);

        event EventHandler<DeviceConnectedToMeshDicoveredEventArgs> onDiscoveredDevice;

        event EventHandler<GroupDiscoveredEventArgs> onDiscoveredGroup;

        /// <summary>
        /// Every response event here carries MessageTransparentResponseEventArgs, so handlers tell
        /// responses apart by which event fired.
        /// </summary>
        event EventHandler<MessageTransparentResponseEventArgs> onWeeklyTimeRangeResponse;

        event EventHandler<MessageTransparentResponseEventArgs> onSpecialDayTimeRangeResponse;

        event EventHandler<MessageTransparentResponseEventArgs> onSpecialDayResponse;

        event EventHandler<MessageTransparentResponseEventArgs> onCurrentFxResponse;

        event EventHandler<MessageTransparentResponseEventArgs> onStatusResponse;

        event EventHandler<MessageTransparentResponseEventArgs> onDateTimeResponse;

        event EventHandler<MessageTransparentResponseEventArgs> onStoredEffectResponse;
    }

}
