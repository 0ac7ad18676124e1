/*
 * Group form of Device whose X1 support is derived from the single devices that the DeviceManager
 * singleton lists as members.
 */
namespace Priravex.BusinessLibrary.Devices
{
    public class GroupDevice : Device
    {
        public GroupDevice(int deviceId, string name)
            : base(deviceId, name)
        {

        }

        public GroupDevice(GroupDevice other)
            : base(other)
        {

        }

        public override bool SupportX1()
        {
            // An empty group counts as X1-capable, and the loop stops at the first member that is
            // not.
            bool supportsX1 = true;
            var devices = DeviceManager.GetInstance().GetDevices();
            foreach(var item in devices)
            {
                if(item.BelongToGroup(this.DeviceId))
                {
                    supportsX1 = item.SupportX1();
                }
                if(!supportsX1)
                {
                    break;
                }
            }
            return supportsX1;
        }
    }
}
