/*
 * Hosts a camera QR scanner that turns a scanned code into a network session and then opens
 * NetworkPage. OnAppearing creates the ZXing view once and wires onScanResult to it, and
 * OnDisappearing unhooks that handler again. onScanResult checks the code's length and checksum,
 * sets the SessionType flags and network name, and saves a profile for sessions that are not
 * superadmin. It then calls goToNetworkPage unless a NetworkPage is already on the stack.
 * goToNetworkPage hands the network name to the mesh API and clears the device and group lists
 * before pushing the page.
 */
using PCLStorage;
using System;
using System.Text;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;

using Priravex.Tools;
using Priravex.Control;
using Priravex.ViewModel;
using Priravex.BusinessLibrary.Mesh;
using Priravex.BusinessLibrary.Devices;

using Acr.UserDialogs;
using Newtonsoft.Json;
using Priravex.Localization;

namespace Priravex.Pages
{
	public partial class ScanQrCodePage : ContentPage
	{
        /// <summary>
        /// Created lazily in OnAppearing and added to slScanner, so it is null until the page first
        /// appears; the flash button and the finalizer check for that.
        /// </summary>
        private ZXing.Net.Mobile.Forms.ZXingScannerView zxingView;
        
        public ScanQrCodePage()
        {
            InitializeComponent();

            Styler.GetInstance().MakeupLabel(lblFirstLine, Styler.labelStyle.WhiteText);
            Styler.GetInstance().MakeupLabel(lblSecondLine, Styler.labelStyle.WhiteText);
            Styler.GetInstance().MakeupButton(btnFlash, Styler.buttonStyle.Blue);

            NavigationPage.SetBackButtonTitle(this, "");
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
        }

        ~ScanQrCodePage()
        {
            // The finalizer thread is not the UI thread, and a page that never appeared has no
            // scanner.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                if (zxingView == null)
                    return;
                zxingView.IsTorchOn = false;
                zxingView.IsScanning = false;
                zxingView.IsEnabled = false;
                slScanner.Children.Remove(zxingView);
                zxingView = null;
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The view is reused on later appearances; only the first appearance creates it and
            // adds it to the layout.
            if (zxingView == null)
            {
                zxingView = new ZXing.Net.Mobile.Forms.ZXingScannerView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                slScanner.Children.Add(zxingView);
            }

            // Paired with the unsubscribe in OnDisappearing, so each appearance adds exactly one
            // handler.
            zxingView.OnScanResult += onScanResult;
            zxingView.IsEnabled = true;
            zxingView.IsAnalyzing = true;
            zxingView.IsScanning = true;
        }

        private void onScanResult(ZXing.Result scanResult)
        {
            // Stops decoding while this code is handled, so the same code is not processed again
            // and again; every branch below turns analysis back on.
            zxingView.IsAnalyzing = false;

            if (scanResult != null && scanResult.Text != string.Empty)
            {
                string scanData = scanResult.Text;

                // A code needs at least 9 characters: 8 for the network name plus one separator
                // character before the checksum.
                if (scanData.Length < 9)
                {
                    // The error and the restart of analysis run on the main thread; the one-second
                    // delay keeps the rejected code from being read again at once.
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        UserDialogs.Instance.ShowError(LocalizedStrings.QrCodePage_BadCode, 2000);

                        await Task.Delay(1000);
                        zxingView.IsAnalyzing = true;
                    });

                    return;
                }

                // The layout is the name (8 characters), one skipped character, the checksum, then
                // optionally ";role". For "ABCDEFGH-24;admin": ssid is "ABCDEFGH", ';' is at index
                // 11, and the checksum is Substring(9, 2) = "24".
                string ssid = scanData.Substring(0, 8);
                string ssidChecksum = string.Empty;
                if(scanData.Contains(";"))
                {
                    // If ';' comes before index 9, ssidChecksum stays empty and can never equal
                    // the two-character computed value, so the code is rejected.
                    if (scanData.IndexOf(";") >= 9)
                    {
                        ssidChecksum = scanData.Substring(9, scanData.IndexOf(";") - 9);
                    }
                }
                else
                {
                    ssidChecksum = scanData.Substring(9);
                }
                string calculatedChecksum = CalculateChecksum(ssid);

                if (calculatedChecksum != ssidChecksum)
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                    {
                        UserDialogs.Instance.ShowError(LocalizedStrings.QrCodePage_BadCode, 2000);

                        await Task.Delay(1000);
                        zxingView.IsAnalyzing = true;
                    });

                    return;
                }
                // The flags are reset on each accepted scan so an earlier admin session does not
                // carry over; only the exact text "admin" or "superadmin" after the first ';' sets
                // one.
                SessionType.IsAdmin = false;
                SessionType.IsSuperAdmin = false;
                if (scanData.Contains(";"))
                {
                    int startIndex = scanData.IndexOf(";");
                    if (scanData.Substring(startIndex+1) == "admin")
                    {
                        SessionType.IsAdmin = true;
                    }

                    if (scanData.Substring(startIndex + 1) == "superadmin")
                    {
                        SessionType.IsSuperAdmin = true;
                    }
                }
                // "ABCDEFGH" becomes the network "ABCDEFGHC"; goToNetworkPage later passes this
                // same value to SetNetworkPassPhrase.
                SessionType.Network = (ssid + "C");

                zxingView.IsTorchOn = false;
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        // Superadmin sessions are not written to storage, while other sessions
                        // overwrite the single profile file. Any storage or serialization error is
                        // swallowed, so navigation still happens.
                        if (SessionType.IsSuperAdmin == false)
                        {
                            var profil = new Class.Profile
                            {
                                IsAdmin = SessionType.IsAdmin,
                                Network = SessionType.Network,
                                LastDateTime = DateTime.Now
                            };
                            var rootFolder = PCLStorage.FileSystem.Current.LocalStorage;
                            var profilesJson = JsonConvert.SerializeObject(profil);
                            await (await rootFolder.CreateFileAsync(Constants.Constants.ProfileFileName, CreationCollisionOption.ReplaceExisting)).WriteAllTextAsync(profilesJson);
                            profilesJson = null;
                        }
                    }
                    catch(Exception)
                    { }

                    // Avoids pushing a second NetworkPage when one is already on the navigation
                    // stack, for example after a rescan.
                    bool exists = false;
                    foreach (Page page in Navigation.NavigationStack)
                    {
                        if (page is NetworkPage)
                        {
                            exists = true;
                        }
                    }
                    if (!exists)
                    {
                        goToNetworkPage();
                    }
                });

                // Analysis resumes as soon as the main-thread work is queued, not after it
                // finishes.
                zxingView.IsAnalyzing = true;
            }

        }

        private async void goToNetworkPage()
        {
            // The passphrase is set before the device manager is reinitialised and the page is
            // pushed, so the new page starts with the scanned network and empty lists.
            DependencyService.Get<IMeshModelApi>().SetNetworkPassPhrase(SessionType.Network);

            // These singletons may not exist yet; when they do, their device and group collections
            // are replaced with empty ones.
            if(LEDViewModel.GetInstance != null)
            {
                LEDViewModel.GetInstance.DiscoveredDevices = new System.Collections.ObjectModel.ObservableCollection<DeviceViewModel>();

                DeviceManager.GetInstance().ReinitInstance();

                LEDPage.GetInstance().SetGroupMode(false);
            }
            
            if(GroupManagerViewModel.Instance != null)
            {
                GroupManagerViewModel.Instance.ListGroupDevices = new System.Collections.ObjectModel.ObservableCollection<GroupViewModel>();
            }

            await Navigation.PushAsync(new NetworkPage());
        }

        /// <summary>
        /// Sums the UTF-8 bytes, keeps the low 8 bits and formats them as two uppercase hex digits.
        /// For "ABCDEFGH", the bytes 65 to 72 sum to 548, and 548 &amp; 0xff = 36, which gives
        /// "24".
        /// </summary>
        private string CalculateChecksum(string dataToCalculate)
        {
            byte[] byteToCalculate = Encoding.UTF8.GetBytes(dataToCalculate);
            int checksum = 0;
            foreach (byte chData in byteToCalculate)
                checksum += chData;
            checksum &= 0xff;
            return checksum.ToString("X2");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Relies on OnAppearing having run first and created zxingView.
            zxingView.OnScanResult -= this.onScanResult;
            zxingView.IsAnalyzing = false;            
        }

        private void onBtnFlashClicked(object sender, EventArgs e)
        {
            // Does nothing until the scanner has been created.
            if(zxingView != null)
            {
                zxingView.IsTorchOn = !zxingView.IsTorchOn;
            }
        }
    }
}
