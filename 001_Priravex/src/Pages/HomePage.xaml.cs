/*
 * Home page that decides where a connection starts. When it appears, it hides the status bar and
 * initialises Bluetooth LE on Android. On a tablet it then moves straight on to SecurityPage.
 * Tapping the connection button looks for a profile saved in local storage. A profile that reads
 * correctly and is younger than the QR-code validity limit loads its admin flag and network into
 * SessionType, sets the mesh pass phrase, clears any existing device and group lists and opens
 * NetworkPage. A missing, unreadable or expired profile leads to ScanQrCodePage, and an unreadable
 * or expired file is deleted first.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PCLStorage;

using Priravex.Tools;
using Priravex.Interface;
using Priravex.BusinessLibrary.Mesh;
using Priravex.ViewModel;
using Priravex.BusinessLibrary.Bluetooth;
using Priravex.BusinessLibrary.FileManager;

namespace Priravex.Pages
{
    public partial class HomePage : ContentPage
    {
        #region Members

        FileManager _fileManager;

        #endregion Members

        #region Constructor

        public HomePage()
        {
            InitializeComponent();

            initializeControls();
        }

        #endregion Constructor

        #region private_function

        /// <summary>
        /// Initializes the controls.
        /// </summary>
        private void initializeControls()
        {
            // The two style flags are combined with a bitwise OR, so the button gets both the blue
            // and the title styling.
            Styler.GetInstance().MakeupButton(btnConnexion, Styler.buttonStyle.Blue | Styler.buttonStyle.Title);

            NavigationPage.SetHasNavigationBar(this, false);
            // An empty back title means pages pushed from here show no text beside their back
            // arrow.
            NavigationPage.SetBackButtonTitle(this, "");
            BackgroundColor = Color.Black;
        }

        #endregion private_function

        #region override_function

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The status bar is hidden again every time the page appears, for example when the
            // user returns to it.
            DependencyService.Get<IStatusBar>().HideStatusBar(true);

            // Bluetooth LE is initialised only on Android; other platforms skip this call.
            if (Device.RuntimePlatform == Device.Android)
                BluetoothManager.BluetoothAdapter.InitBLE();

            switch (Device.Idiom)
            {
                case TargetIdiom.Phone:
                    break;
                case TargetIdiom.Tablet:
                    // Runs every time the page appears on a tablet. The push is queued on the main
                    // thread, so it happens after OnAppearing has finished. Phones stay on this
                    // page.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PushAsync(new SecurityPage());
                    });

                    break;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        #endregion override_function

        #region event_function

        /// <summary>
        /// Fired when [connexion button clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private async void onConnexionButtonClicked(object sender, EventArgs e)
        {
            // The whole check runs on the main thread, so every page push in it starts there.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // on verifie si le profile est deja recuperé et s'il est recuperé alors on redirige directement à la page device en passant par la page d'information réseau
                var rootFolder = FileSystem.Current.LocalStorage;

                if (await rootFolder.CheckExistsAsync(Priravex.Constants.Constants.ProfileFileName) == ExistenceCheckResult.FileExists)
                {
                    IFile file = await rootFolder.GetFileAsync(Priravex.Constants.Constants.ProfileFileName);
                    Priravex.Class.Profile profileObjt = null;
                    // A JsonException is swallowed here, which leaves profileObjt null so the else
                    // branch deletes the file.
                    try
                    {
                        profileObjt = Newtonsoft.Json.JsonConvert.DeserializeObject<Priravex.Class.Profile>(await file.ReadAllTextAsync());
                    }
                    catch (Newtonsoft.Json.JsonException)
                    { }

                    if (profileObjt != null)
                    {
                        // Math.Abs keeps the age positive even when the saved date is later than
                        // now. For example, with a limit of 7 days, a profile saved 3 days ago
                        // passes and one saved 8 days ago is deleted.
                        TimeSpan profileAge = new TimeSpan(Math.Abs(DateTime.Now.Ticks - profileObjt.LastDateTime.Ticks));

                        if (profileAge.TotalDays < Priravex.Constants.Constants.MaxDaysQrCodeValidation)
                        {
                            SessionType.IsAdmin = profileObjt.IsAdmin;
                            SessionType.Network = profileObjt.Network;

                            DependencyService.Get<IMeshModelApi>().SetNetworkPassPhrase(SessionType.Network);

                            // If the singletons already exist, discovered devices, device manager
                            // state and group mode are reset. This stops devices from an earlier
                            // session showing on the new network.
                            if (LEDViewModel.GetInstance != null)
                            {
                                LEDViewModel.GetInstance.DiscoveredDevices = new ObservableCollection<DeviceViewModel>();
                                BusinessLibrary.Devices.DeviceManager.GetInstance().ReinitInstance();
                                LEDPage.GetInstance().SetGroupMode(false);
                            }

                            // Group lists are emptied in the same way, but only when the group
                            // view model already exists.
                            if (GroupManagerViewModel.Instance != null)
                                GroupManagerViewModel.Instance.ListGroupDevices = new ObservableCollection<GroupViewModel>();

                            await Navigation.PushAsync(new NetworkPage());
                        }
                        else
                        {
                            // An expired profile is removed so the user has to scan a fresh QR
                            // code.
                            await file.DeleteAsync();

                            await Navigation.PushAsync(new ScanQrCodePage());
                        }
                    }
                    else
                    {
                        // A file that deserializes to null (for example empty text) or does not
                        // read as a profile (for example cut short) is removed so the next tap
                        // does not read it again, and the user must scan a new QR code.
                        await file.DeleteAsync();

                        await Navigation.PushAsync(new ScanQrCodePage());
                    }

                    file = null;
                }
                else
                {
                    // With no profile file saved, the user goes straight to QR scanning.
                    await Navigation.PushAsync(new ScanQrCodePage());
                }
            });
        }


        #endregion event_function
    }
}
