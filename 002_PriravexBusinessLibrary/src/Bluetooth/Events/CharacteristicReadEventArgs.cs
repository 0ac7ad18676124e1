/*
 * Event data for the characteristic ValueUpdated event, holding the characteristic the event
 * concerns.
 */
using System;
namespace Priravex.BusinessLibrary.Bluetooth.Events
{
    public class CharacteristicReadEventArgs : EventArgs
    {

        public IBluetoothCharacteristic Characteristic { get; set; }

        public CharacteristicReadEventArgs(IBluetoothCharacteristic characteristic)
        {
            Characteristic = characteristic;
        }
    }
}
