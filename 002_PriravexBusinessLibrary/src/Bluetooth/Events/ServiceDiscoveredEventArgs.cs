/*
 * Holds a discovered service; unlike the other event data classes it does not derive from
 * EventArgs, and Service can only be set from inside the class.
 */
namespace Priravex.BusinessLibrary.Bluetooth.Events
{
    public class ServiceDiscoveredEventArgs
    {
        public IBluetoothService Service { private set; get; }


        public ServiceDiscoveredEventArgs(IBluetoothService service)
        {
            this.Service = service;
        }
    }
}
