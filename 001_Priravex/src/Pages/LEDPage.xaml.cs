/*
 * Shows the discovered LED devices and sends taps on a device to the colour, animation, calendar
 * or rename flows. The page keeps no device data of its own. Devices and actions live in an
 * LEDViewModel set as the binding context, and the page only checks status, shows toasts and
 * navigates. One page object is shared through GetInstance, and every constructor run also updates
 * it, so NetworkPage and group-mode calls reach the most recently built page. In group mode,
 * SetGroupId stores a group id, and OK later hands that id to the view model and switches back to
 * the group manager page.
 */
using System;
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PCLStorage;
using Xamarin.Forms;
using Priravex.Control;
using Priravex.Localization;
using Priravex.Services;
using Priravex.Tools;
using Priravex.ViewModel;
using Priravex.BusinessLibrary;
using Priravex.BusinessLibrary.Devices;
using Priravex.BusinessLibrary.Mesh;
using Acr.UserDialogs;
using System.Xml.Linq;
using Device = Priravex.BusinessLibrary.Devices.Device;
using ImageButton = Priravex.Control.ImageButton;

namespace Priravex.Pages
{
    public partial class LEDPage : ContentPage
    {
        int _groupId;
        /// <summary>
        /// Holds the shared page. It is set lazily by GetInstance and also by every constructor
        /// run, so building a second page replaces the cached one.
        /// </summary>
        static LEDPage instance;
        public static LEDPage GetInstance()
        {
            if (instance == null)
            {
                instance = new LEDPage();
            }
            return instance;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Priravex.Pages.LEDPage"/> class.
        /// </summary>
        public LEDPage()
        {           
            InitializeComponent();
            Styler.GetInstance().MakeupPage(this, Styler.PageStyle.LightGray);
            Styler.GetInstance().MakeupButton(btnOK, Styler.buttonStyle.Blue | Styler.buttonStyle.Title | Styler.buttonStyle.WhiteText);
            Styler.GetInstance().MakeupButton(btnCancel, Styler.buttonStyle.Blue | Styler.buttonStyle.Title | Styler.buttonStyle.WhiteText);
            Styler.GetInstance().MakeupButton(btnReset, Styler.buttonStyle.Blue | Styler.buttonStyle.Title);
            initializeControls();
            // Sessions that are not super-admin see the all-LEDs panel. Super-admins get the reset
            // button and the check-all row instead.
            slAllLeds.IsVisible = !SessionType.IsSuperAdmin;
            btnReset.IsVisible = SessionType.IsSuperAdmin;
            slCheckAll.IsVisible = SessionType.IsSuperAdmin;
            instance = this;
        }

        protected override void OnAppearing()
        {
            // The spinner is forced on only while nothing has been discovered yet. The Bluetooth
            // adapter is initialised before the device names are loaded.
            if (LEDViewModel.GetInstance.DiscoveredDevices.Count == 0)
                LEDViewModel.GetInstance.IsSpinnerVisible = true;
            Priravex.BusinessLibrary.Bluetooth.BluetoothManager.BluetoothAdapter.InitAdapter();
            LEDViewModel.GetInstance.ShowLoadingPopup();
            LEDViewModel.GetInstance.LoadDevicesName();
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Clears group mode on the shared instance so the next visit starts in normal mode.
            GetInstance().SetGroupMode(false);
            base.OnDisappearing();
        }

        void btnReset_Clicked(object sender, EventArgs e)
        {
            (BindingContext as LEDViewModel).ResetDevices();
        }

        async void onColorButtonClicked(object sender, EventArgs e)
        {
            // The tapped box carries its Device in Data, and its current colour becomes the
            // starting colour of the ColorPage.
            var device = (Device)(sender as RoundedBox).Data;
            // The colour screen is refused until the device has reported its status. A 2000 ms
            // toast is shown and a status request is sent, so a later tap can succeed.
            if (!((Device)(sender as RoundedBox).Data).StatusReceived)
            {
                var toastError = new ToastConfig(LocalizedStrings.ledPage_colorScreenDenied);
                toastError.SetDuration(2000);
                UserDialogs.Instance.Toast(toastError);
                MeshHelper.StatusRequest(((Device)(sender as RoundedBox).Data).DeviceId);
                return;
            }

            var colorPage = new ColorPage((sender as RoundedBox).Color, device, 0);

            // Timed effects are set to none before the colour editor opens.
            TimedEffectsService.Instance.TimedEffectMode = TimedEffectMode.None;
            await Navigation.PushAsync(colorPage);
        }

        async void onCalendarButtonClicked(object sender, EventArgs e)
        {
            // Unlike the colour and animation buttons, no status request is sent here. The weekly
            // calendar is reinitialised and the special days emptied, then the calendar opens for
            // the view model's DeviceToChange rather than for the tapped parameter.
            if (!((Device)(sender as Button).CommandParameter).StatusReceived)
            {
                var toastError = new ToastConfig(LocalizedStrings.ledPage_colorScreenDenied);
                toastError.SetDuration(2000);
                UserDialogs.Instance.Toast(toastError);
                return;
            }

            TimedEffectsService.Instance.ReinitWeeklyCalendar();
            TimedEffectsService.Instance.SetSpecialDays(new ObservableCollection<SpecialDayViewModel>());

            await Navigation.PushAsync(new CalendarPage((BindingContext as LEDViewModel).DeviceToChange.Device));
        }

        async void onAnimButtonClicked(object sender, EventArgs e)
        {
            if (!((Device)(sender as ImageButton).CommandParameter).StatusReceived)
            {
                var toastError = new ToastConfig(LocalizedStrings.ledPage_colorScreenDenied);
                toastError.SetDuration(2000);
                UserDialogs.Instance.Toast(toastError);
                MeshHelper.StatusRequest(((Device)(sender as ImageButton).CommandParameter).DeviceId);
                return;
            }

            // Opens the same ColorPage, but starts from the red preset and passes 1 as the last
            // argument instead of the 0 used by the colour button.
            var colorPage = new ColorPage(Color.FromHex(ColorPreset.Red), (Device)(sender as ImageButton).CommandParameter, 1);

            TimedEffectsService.Instance.TimedEffectMode = TimedEffectMode.None;
            await Navigation.PushAsync(colorPage);
        }

        void onOKButtonClicked(object sender, EventArgs e)
        {
            // Expects to sit inside a NetworkPage whose second child is a GroupManagerPage, which
            // NetworkPage adds only outside super-admin sessions. Group mode is turned off before
            // the stored group id is applied.
            var nav = (NetworkPage)this.Parent;
            GroupManagerPage groupManagerPage = (GroupManagerPage)nav.Children[1];
            nav.CurrentPage = groupManagerPage;
            SetGroupMode(false);
            (BindingContext as LEDViewModel).SetGroup(_groupId);
        }


        void onCancelButtonClicked(object sender, EventArgs e)
        {
            // Returns to the group manager the same way as OK, but applies nothing.
            var nav = (NetworkPage)this.Parent;
            GroupManagerPage groupManagerPage = (GroupManagerPage)nav.Children[1];
            nav.CurrentPage = groupManagerPage;
            SetGroupMode(false);
        }

        async void onNameTapped(object sender, EventArgs e)
        {
            var device = (((sender as Label).GestureRecognizers.First()) as TapGestureRecognizer).CommandParameter as DeviceViewModel;

            var result = await UserDialogs.Instance.PromptAsync(LocalizedStrings.networkPage_rename, null, LocalizedStrings.action_OK, LocalizedStrings.action_Cancel, device.Name, InputType.Default);

            if (result.Ok && !String.IsNullOrEmpty(result.Text))
            {
                // Names are cut to at most 9 characters, so "Kitchen Lamp" becomes "Kitchen L". A
                // cancelled or empty prompt keeps the old name.
                var size = result.Text.Length < 9 ? result.Text.Length : 9;
                device.Name = result.Text.Substring(0, size);
            }

            // The name file is rewritten whatever the prompt returned, and it replaces any
            // existing devices.xml.
            IFile file = await PCLStorage.FileSystem.Current.LocalStorage.CreateFileAsync("devices.xml", CreationCollisionOption.ReplaceExisting);
            var s = new XmlSerializer(typeof(XmlItem[]), new XmlRootAttribute { ElementName = "items" });

            // Maps each device's own Name to its custom name and skips devices whose custom name
            // is empty. The result is saved as an xmlItems element with one XmlItem per pair,
            // holding name and value attributes.
            var dict = new Dictionary<string, string>();
            foreach (DeviceViewModel d in (BindingContext as LEDViewModel).DiscoveredDevices)
                if (d.Name != string.Empty)
                    dict.Add(d.Device.Name, d.Name);

            var root = new XElement("xmlItems", dict.Select(x => new XElement("XmlItem", new XAttribute("name", x.Key), new XAttribute("value", x.Value))));

            await file.WriteAllTextAsync(root.ToString());
        }

        /// <summary>
        /// Clearing the selection stops rows from staying highlighted, so the same row can be
        /// selected again.
        /// </summary>
        void onItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }

        void initializeControls()
        {
            // Each page gets its own LEDViewModel, and every handler casts BindingContext back to
            // it.
            BindingContext = new LEDViewModel();
            Styler.GetInstance().MakeupLabel(lblContext, Styler.labelStyle.Gray | Styler.labelStyle.WhiteText);
            Styler.GetInstance().MakeupView(devicesView, Styler.viewStyle.Transparent);
        }

        public void SetGroupMode(bool isGroupMode)
        {
            // Returns without effect when no binding context has been set.
            if (BindingContext == null)
                return;
            (BindingContext as LEDViewModel).IsGroupMode = isGroupMode;
        }

        public void SetGroupId(int groupid)
        {
            // The id is kept for the OK handler and passed to the view model, which sets the
            // device toggles for that group.
            _groupId = groupid;
            (BindingContext as LEDViewModel).SetToggleDevices(groupid);
        }
    }
}
