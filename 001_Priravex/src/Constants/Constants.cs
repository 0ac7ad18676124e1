/*
 * Holds static settings: a profile file name, a day limit for QR code validation, and a device
 * test time.
 */
using Xamarin.Forms;

namespace Priravex.Constants
{
    internal class Constants
    {
        public Constants() 
        {
        }

        public static string ProfileFileName = "profile.json";
        public static int MaxDaysQrCodeValidation = 30;
        public static int DeviceTestTime = 60000;
    }
}
