/*
 * Carries the characteristic found during discovery to CharacteristicDiscovered handlers; the
 * property stays settable after construction.
 */
using System;
namespace Priravex.BusinessLibrary.Bluetooth.Events
{
    public class CharacteristicDiscoveredEventArgs : EventArgs
    {
        public IBluetoothCharacteristic Characteristic { get; set; }


        public CharacteristicDiscoveredEventArgs(IBluetoothCharacteristic characteristic)
        {
            Characteristic = characteristic;
        }
    }
}
