/*
 * Service class whose characteristics, id, primary flag and uuid come from protected fields set by
 * a subclass. DiscoverCharacteristics asks the DependencyService implementation to do the work,
 * and RaiseAddCharacteristic lets that code report each characteristic it finds to subscribers.
 */
using Priravex.BusinessLibrary.Bluetooth.Events;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Priravex.BusinessLibrary.Bluetooth
{
    public class BluetoothService : IBluetoothService
    {
        protected IList<IBluetoothCharacteristic> _characteristics;
        protected Guid _id;
        protected bool _isPrimary;
        protected string _uuid;



        public virtual IList<IBluetoothCharacteristic> Characteristics => _characteristics;

        public virtual Guid Id => _id;

        public virtual bool IsPrimary => _isPrimary;

        public virtual string Uuid => _uuid;

        public event EventHandler<CharacteristicDiscoveredEventArgs> CharacteristicDiscovered;

        public virtual void DiscoverCharacteristics()
        {
            DependencyService.Get<IBluetoothService>().DiscoverCharacteristics();
        }
        public void RaiseAddCharacteristic(CharacteristicDiscoveredEventArgs e)
        {
            // The null-conditional call skips raising the event when no handler is attached.
            CharacteristicDiscovered?.Invoke(this, e);
        }
    }
}
