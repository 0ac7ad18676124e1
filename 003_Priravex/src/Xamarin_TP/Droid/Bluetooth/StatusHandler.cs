/*
 * Turns Android messages about mesh devices into calls on the shared DataModelApiDroid instance.
 * Each message carries a device id in its bundle, and the message code picks one of three
 * branches: a short state payload, a set of group slots, or a mesh association. A state payload is
 * rebuilt from separate bundle bytes and routed on its first byte to a matching response method.
 * Message codes and state bytes not handled here are dropped without effect.
 */
using Android.App;
using Android.OS;
using Priravex.BusinessLibrary.Devices;
using Priravex.Droid.Mesh;

namespace Xamarin_TP.Droid.Bluetooth
{
    public class StatusHandler : Handler
    {
        /// <summary>
        /// These values are matched against msg.What, while the byte constants below are matched
        /// against the first byte of the rebuilt payload.
        /// </summary>
        private const int GROUP_DETAILS_DISCOVERED = 3;
        private const int DETAILS_MODEL_NUMBER_RESPONSE_MESSAGE = 16;
        private const int MESH_ASSOCIATION_RESPONSE_MESSAGE = 4096;

        private const byte MESSAGE_NBID_STATE = 65;
        private const byte MESSAGE_NBID_FX_STATE = 68;
        private const byte MESSAGE_NBID_TIME_STATE = 70;
        private const byte MESSAGE_NBID_WEEKDAYS_STATE_REQUEST = 74;
        private const byte MESSAGE_NBID_SPECIAL_DAY_TIME_STATE_REQUEST = 76;
        private const byte MESSAGE_NBID_WEEKLY_TIME_RANGE_STATE_REQUEST = 79;
        private const byte MESSAGE_NBID_SPECIAL_DAY_TIME_RANGE_STATE_REQUEST = 81;
        /// <summary>
        /// Together with the next constant this bounds an inclusive range of first bytes that all
        /// go to the stored-effect response.
        /// </summary>
        private const byte MESSAGE_NBID_STORED_STATE_FIRST = 87;
        private const byte MESSAGE_NBID_STORED_STATE_LAST = 109;

        /// <summary>
        /// Supplies the device manager used to resolve the device id of every message, so it must
        /// be ready before the first message arrives.
        /// </summary>
        private Priravex.Droid.MainActivity m_Activity;
        int m_respNumberDay = 0;
        int m_respNumberTime = 0;
        int m_respNumberWeeklyDay = 0;
        int m_currentWeeklyIndex = 0;
        int m_lastWeeklyIndex = -1;

        public StatusHandler(Priravex.Droid.MainActivity activity) 
        {            
            m_Activity = activity;
        }

        public override void HandleMessage(Message msg)
        {
            // Read for every message code, including those this handler ignores; a bundle without
            // this key yields the Bundle default of zero.
            int deviceid = msg.Data.GetInt("DEVICEID");
            Device dev = m_Activity.m_deviceManager.GetSingleDevice(deviceid);

            SingleDevice sdev;

            // A message code not listed here falls through with no call made.
            switch (msg.What)
            {
                case DETAILS_MODEL_NUMBER_RESPONSE_MESSAGE:
                    // Arg1 gives the payload length, but only the keys DATA0 to DATA5 are read.
                    // Any further positions keep their zero default: Arg1 = 8 yields eight bytes
                    // whose last two are zero.
                    int datLen = msg.Arg1;
                    byte[] data2 = new byte[datLen];

                    if (datLen > 0)
                    {
                        data2[0] = (byte)msg.Data.GetByte("DATA0");
                    }
                    if (datLen > 1)
                    {
                        data2[1] = (byte)msg.Data.GetByte("DATA1");
                    }
                    if (datLen > 2)
                    {
                        data2[2] = (byte)msg.Data.GetByte("DATA2");
                    }
                    if (datLen > 3)
                    {
                        data2[3] = (byte)msg.Data.GetByte("DATA3");
                    }
                    if (datLen > 4)
                    {
                        data2[4] = (byte)msg.Data.GetByte("DATA4");
                    }
                    if (datLen > 5)
                    {
                        data2[5] = (byte)msg.Data.GetByte("DATA5");
                    }

                    // The first payload byte picks the response handler, and the whole array,
                    // including that byte, is passed on.
                    switch (data2[0])
                    { 
                        case MESSAGE_NBID_STATE:
                            DataModelApiDroid.GetInstance().StatusResponse(deviceid, data2);
                            break;
                        case MESSAGE_NBID_FX_STATE:
                            DataModelApiDroid.GetInstance().CurrentFxResponse(deviceid, data2);
                            break;
                        case MESSAGE_NBID_TIME_STATE:
                            DataModelApiDroid.GetInstance().DateTimeResponse(deviceid, data2);
                            break;
                        case MESSAGE_NBID_SPECIAL_DAY_TIME_STATE_REQUEST:
                            DataModelApiDroid.GetInstance().SpecialDayRequestResponse(deviceid, data2);
                            break;
                        case MESSAGE_NBID_WEEKLY_TIME_RANGE_STATE_REQUEST:
                            DataModelApiDroid.GetInstance().WeeklyTimeRangeRequestResponse(deviceid, data2);
                            break;
                        case MESSAGE_NBID_WEEKDAYS_STATE_REQUEST:
                            DataModelApiDroid.GetInstance().WeeklyDaysResponse(deviceid, data2);
                            break;
                        case MESSAGE_NBID_SPECIAL_DAY_TIME_RANGE_STATE_REQUEST:
                            DataModelApiDroid.GetInstance().SpecialDayTimeRangeRequestResponse(deviceid, data2);
                            break;
                        default:
                            // Worked case: a first byte of 90 lies within 87..109 and goes to
                            // StoredEffectResponse, while 110 matches nothing and is dropped.
                            if (data2[0] >= MESSAGE_NBID_STORED_STATE_FIRST && data2[0] <= MESSAGE_NBID_STORED_STATE_LAST)
                                DataModelApiDroid.GetInstance().StoredEffectResponse(deviceid, data2);
                            break;
                    }
                    break;

                case GROUP_DETAILS_DISCOVERED:
                    byte group0 = (byte)msg.Data.GetByte("GROUP0");
                    byte group1 = (byte)msg.Data.GetByte("GROUP1");
                    byte group2 = (byte)msg.Data.GetByte("GROUP2");
                    byte group3 = (byte)msg.Data.GetByte("GROUP3");

                    sdev = (SingleDevice)dev;

                    // A zero byte leaves that slot unreported. A non-zero byte is reported with
                    // its slot position 0 to 3, so GROUP1 = 5 with the rest zero gives a single
                    // DiscoveredGroup(deviceid, 5, 1).
                    if (group0 != 0)
                    {
                        DataModelApiDroid.GetInstance().DiscoveredGroup(deviceid, group0, 0);
                    }
                    if (group1 != 0)
                    {
                        DataModelApiDroid.GetInstance().DiscoveredGroup(deviceid, group1, 1);
                    }
                    if (group2 != 0)
                    {
                        DataModelApiDroid.GetInstance().DiscoveredGroup(deviceid, group2, 2);
                    }
                    if (group3 != 0)
                    {
                        DataModelApiDroid.GetInstance().DiscoveredGroup(deviceid, group3, 3);
                    }
                    break;
                case MESH_ASSOCIATION_RESPONSE_MESSAGE:
                    // Carries no payload beyond the device id read above.
                    DataModelApiDroid.GetInstance().DiscoveredDeviceConnectedToMesh(deviceid);
                    break;
            } 
        }
    }
}
