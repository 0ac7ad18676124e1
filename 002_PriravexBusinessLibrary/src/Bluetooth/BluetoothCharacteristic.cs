/*
 * Models a Bluetooth characteristic as a flags enum of its properties and a class whose state
 * lives in protected fields that a subclass fills and the virtual getters expose. Read,
 * StartUpdates, StopUpdates and Write each hand off to the IBluetoothCharacteristic implementation
 * returned by DependencyService.
 */
using Priravex.BusinessLibrary.Bluetooth.Events;
using System;
using Xamarin.Forms;

namespace Priravex.BusinessLibrary.Bluetooth
{
    /// <summary>
    /// These are flags, so values combine with bitwise OR: Read | Notify is 0x0012, and (Properties
    /// &amp; Notify) != 0 tests for one flag.
    /// </summary>
    [Flags]
    public enum CharacteristicPropertyType
    {
        Broadcast = 0x0001,
        Read = 0x0002,
        AppleWriteWithoutResponse = 0x0004,
        WriteWithoutResponse = 0x0008,
        Notify = 0x0010,
        Indicate = 0x0020,
        AuthenticatedSignedWrites = 0x0040,
        ExtendedProperties = 0x0080,
        NotifyEncryptionRequired = 0x0100,
        IndicateEncryptionRequired = 0x0200
    }

    public class BluetoothCharacteristic : IBluetoothCharacteristic
    {
        protected bool _canRead;
        protected bool _canUpdate;
        protected bool _canWrite;
        protected Guid _id;
        protected object _nativeCharacteristic;
        protected CharacteristicPropertyType _properties;
        protected string _stringValue;
        protected string _uuid;
        protected byte[] _value;
        protected bool _isUpdating;

        public virtual bool CanRead => _canRead;

        public virtual bool CanUpdate => _canUpdate;

        public virtual bool CanWrite => _canWrite;

        public virtual Guid Id => _id;

        public virtual object NativeCharacteristic => _nativeCharacteristic;

        public virtual CharacteristicPropertyType Properties => _properties;

        public virtual string StringValue => _stringValue;

        public virtual string Uuid => _uuid;

        public virtual byte[] Value => _value;

        /// <summary>
        /// The event is virtual, so a platform subclass can override its accessors.
        /// </summary>
        public virtual event EventHandler<CharacteristicReadEventArgs> ValueUpdated;

        public virtual void Read()
        {
            // The call goes to the registered implementation, not to this instance, and passes
            // none of this object's fields along.
            DependencyService.Get<IBluetoothCharacteristic>().Read();
        }

        public virtual void StartUpdates()
        {
            DependencyService.Get<IBluetoothCharacteristic>().StartUpdates();
        }

        public virtual void StopUpdates()
        {
            DependencyService.Get<IBluetoothCharacteristic>().StopUpdates();
        }

        public virtual void Write(byte[] data)
        {
            // The data array is passed through as is.
            DependencyService.Get<IBluetoothCharacteristic>().Write(data);
        }
    }
}
