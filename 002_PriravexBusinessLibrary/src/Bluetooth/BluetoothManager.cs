/*
 * The first time the class is used, it resolves one IBluetoothAdapter from DependencyService and
 * sets it up with a 5 second scan timeout and a 25 second connection timeout, then returns that
 * same instance on every later access.
 */
using System;
using Xamarin.Forms;

namespace Priravex.BusinessLibrary.Bluetooth
{
    public class BluetoothManager
    {
        static readonly IBluetoothAdapter _bluetoothAdapter;

        public static IBluetoothAdapter BluetoothAdapter
        {
            get { return _bluetoothAdapter; }
        }

        static BluetoothManager()
        {
            _bluetoothAdapter = DependencyService.Get<IBluetoothAdapter>();
            _bluetoothAdapter.ScanTimeout = TimeSpan.FromSeconds(5);
            _bluetoothAdapter.ConnectionTimeout = TimeSpan.FromSeconds(25);
        }
    }
}
