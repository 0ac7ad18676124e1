/*
 * Contract for a device service that exposes its identity and characteristics, with
 * DiscoverCharacteristics paired with the CharacteristicDiscovered event.
 */
using Priravex.BusinessLibrary.Bluetooth.Events;
using System;
using System.Collections.Generic;

namespace Priravex.BusinessLibrary.Bluetooth
{
    public interface IBluetoothService
    {
        event EventHandler<CharacteristicDiscoveredEventArgs> CharacteristicDiscovered;
        Guid Id { get; }

        string Uuid { get; }

        bool IsPrimary { get; }

        IList<IBluetoothCharacteristic> Characteristics { get; }

        void DiscoverCharacteristics();
    }
}
