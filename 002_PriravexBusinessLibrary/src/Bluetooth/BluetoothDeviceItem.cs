/*
 * Wraps a BluetoothDevice with a checked flag for data binding, and raises PropertyChanged
 * whenever either property is set, even to the same value.
 */
using System.ComponentModel;

namespace Priravex.BusinessLibrary.Bluetooth
{
    public class BluetoothDeviceItem : INotifyPropertyChanged
    {
        private BluetoothDevice device;
        private bool isChecked;

        public BluetoothDevice Device
        {
            get { return device; }
            set
            {
                device = value;
                OnPropertyChanged("Device");
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }

        }

        public BluetoothDeviceItem(BluetoothDevice device)
        {
            Device = device;
            // Goes through the setter, so it raises PropertyChanged, but no handler can be
            // attached yet inside the constructor.
            IsChecked = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null test skips the call when nothing is subscribed.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

    }
}
