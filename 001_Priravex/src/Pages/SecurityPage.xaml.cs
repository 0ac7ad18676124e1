/*
 * Asks for a password and, once it is non-empty, uses it to open NetworkPage. The validate button
 * and the view model's onPasswordGet event both lead to goToNetworkPage. That method appends "C"
 * to the password, passes it to the mesh API, clears the LED device and group lists, and pushes
 * NetworkPage, the same sequence the QR scan page uses.
 */
using System;
using Xamarin.Forms;

using Priravex.Tools;
using Priravex.Control;
using Priravex.ViewModel;
using Priravex.BusinessLibrary.Mesh;
using Priravex.BusinessLibrary.Devices;

using Acr.UserDialogs;
using Priravex.Localization;

namespace Priravex.Pages
{
    public partial class SecurityPage : ContentPage
    {

        public SecurityPage()
        {
            InitializeComponent();
            initializeControls();
        }

        private void initializeControls()
        {
            Styler.GetInstance().MakeupPage(this, Styler.PageStyle.LightGray);
            // The view model is the binding context for the whole page, and its onPasswordGet
            // event is routed to the same navigation as the validate button.
            BindingContext = new SecurityViewModel();
            ((SecurityViewModel)BindingContext).onPasswordGet += goToNetworkPage;

            NavigationPage.SetBackButtonTitle(this, "");
            NavigationPage.SetHasBackButton(this, false);

            Styler.GetInstance().MakeupLabel(lblContext, Styler.labelStyle.Gray | Styler.labelStyle.WhiteText);
            Styler.GetInstance().MakeupLabel(lblPassword1, Styler.labelStyle.GrayText);
            Styler.GetInstance().MakeupButton(btnValidate, Styler.buttonStyle.Blue | Styler.buttonStyle.Title | Styler.buttonStyle.WhiteText);

            ((SecurityViewModel)BindingContext).Password = "";
        }

        private async void goToNetworkPage(object sender, EventArgs args)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                // The password is read when this runs, not when the event fired; "1234" becomes
                // the passphrase "1234C".
                string passPhrase = ((SecurityViewModel)BindingContext).Password + "C";
                DependencyService.Get<IMeshModelApi>().SetNetworkPassPhrase(passPhrase);

                // As on the scan page, the lists are reset only when these singletons exist.
                if (LEDViewModel.GetInstance != null)
                {
                    LEDViewModel.GetInstance.DiscoveredDevices = new System.Collections.ObjectModel.ObservableCollection<DeviceViewModel>();

                    DeviceManager.GetInstance().ReinitInstance();

                    LEDPage.GetInstance().SetGroupMode(false);
                }

                if (GroupManagerViewModel.Instance != null)
                {
                    GroupManagerViewModel.Instance.ListGroupDevices = new System.Collections.ObjectModel.ObservableCollection<GroupViewModel>();
                }

                await Navigation.PushAsync(new NetworkPage());
            });
        }

        private async void onValidateButtonClicked(object sender, EventArgs e)
        {
            string password = ((SecurityViewModel)BindingContext).Password;

            // A null or empty password only shows an alert and keeps the user on this page.
            if (password == null || string.IsNullOrEmpty(password))
            {
                password = "";
                await DisplayAlert(LocalizedStrings.securityPage_lblPassword, LocalizedStrings.securityPage_messagePassword, LocalizedStrings.action_OK);
            }
            else
                goToNetworkPage(this, null);
        }
    }
}
