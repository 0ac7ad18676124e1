/*
 * Declares the members a Bluetooth characteristic exposes: identifiers, the native object,
 * capability flags, the value as bytes and as a string, read, write and update calls, and a
 * ValueUpdated event.
 */
using Priravex.BusinessLibrary.Bluetooth.Events;
using System;

namespace Priravex.BusinessLibrary.Bluetooth
{
    public interface IBluetoothCharacteristic
    {
        event EventHandler<CharacteristicReadEventArgs> ValueUpdated;

        bool CanRead { get; }

        bool CanUpdate { get; }

        bool CanWrite { get; }

        Guid Id { get; }

        object NativeCharacteristic { get; }

        CharacteristicPropertyType Properties { get; }

        string StringValue { get; }

        string Uuid { get; }

        byte[] Value { get; }

        void Read();

        void StartUpdates();

        void StopUpdates();

        void Write(byte[] data);
    }
}
