/*
 * Drives a weekly-schedule editing page for one device. The constructor empties the device's
 * weekly time ranges and then builds a WeeklyCalendarViewModel as the binding context that every
 * handler casts back to. OnAppearing and OnDisappearing pair up: they start and stop the view
 * model's timer and events, and they subscribe to and unsubscribe from the shared
 * TimedEffectsService. The animation button and colour image stay bound to that service's current
 * weekly slot. Both click handlers open ColorPage only after the device has reported its status;
 * otherwise they show a toast and request the status.
 */
using Priravex.BusinessLibrary.Devices;
using Priravex.Control;
using Priravex.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Priravex.Tools;
using Priravex.Localization;
using Acr.UserDialogs;
using Priravex.Services;
using System.Globalization;
using Priravex.BusinessLibrary;
using Priravex.BusinessLibrary.Mesh;
using Device = Priravex.BusinessLibrary.Devices.Device;

namespace Priravex.Pages
{
	public partial class WeeklyCalendarPage : ContentPage {
        Device _device;
        /// <summary>
        /// Set after the first appearance, so the calendar is initialised once even though the page
        /// reappears after returning from ColorPage.
        /// </summary>
        bool _isActive;
        public WeeklyCalendarPage (Device device) {
			InitializeComponent ();
            _device = device;
            // Runs before initializeControls, so the view model is built from a device with no
            // weekly ranges.
            _device.ClearWeeklyTimeRanges();
            initializeControls();
            // The invariant culture's short time pattern keeps all four pickers in the same
            // 24-hour format whatever the phone's culture.
            tpStart1.Format = CultureInfo.InvariantCulture.DateTimeFormat.ShortTimePattern;
            tpEnd1.Format   = CultureInfo.InvariantCulture.DateTimeFormat.ShortTimePattern;
            tpStart2.Format = CultureInfo.InvariantCulture.DateTimeFormat.ShortTimePattern;
            tpEnd2.Format   = CultureInfo.InvariantCulture.DateTimeFormat.ShortTimePattern;

            // Stays hidden until OnAppearing compares the device version.
            layoutbtns.IsVisible = false;
        }

        protected override void OnDisappearing() {
            (this.BindingContext as WeeklyCalendarViewModel).StopTimer();
            (this.BindingContext as WeeklyCalendarViewModel).DeinitEvents();
            // TimedEffectsService is a shared instance, so leaving this handler attached would
            // keep updating this page after it is gone.
            TimedEffectsService.Instance.onWeeklyDictionaryChanged -= onWeekSelectedChanged;
        }

        protected override void OnAppearing() {
            (this.BindingContext as WeeklyCalendarViewModel).StartTimer();
            (this.BindingContext as WeeklyCalendarViewModel).InitEvents();
            if (!_isActive) {
                (this.BindingContext as WeeklyCalendarViewModel).initWeeklyCalendar();
                _isActive = true;
            }
            // Set on every appearance because other pages use the same shared service in other
            // modes.
            TimedEffectsService.Instance.TimedEffectMode = TimedEffectMode.WeeklySchedule;
            TimedEffectsService.Instance.onWeeklyDictionaryChanged += onWeekSelectedChanged;
            // Bound to the slot object itself, so onWeekSelectedChanged must rebind these whenever
            // the service swaps slots.
            btnAnim.BindingContext = TimedEffectsService.Instance.currentWeeklySlot;
            imgColor.BindingContext = TimedEffectsService.Instance.currentWeeklySlot;

            layoutbtns.IsVisible = _device.Version >= VersionMin.ColorButtonCalendar;
			// For example, on a device below VersionMin.ColorButtonCalendar the buttons are hidden
			// and the colour column shrinks from 10* to 2*.
			btnColorWidth.Width = layoutbtns.IsVisible ?	new GridLength (10, GridUnitType.Star) :
															new GridLength (2, GridUnitType.Star);


        }

        void onWeekSelectedChanged(object sender, EventArgs e) {
            btnAnim.BindingContext = TimedEffectsService.Instance.currentWeeklySlot;
            imgColor.BindingContext = TimedEffectsService.Instance.currentWeeklySlot;
        }

        void initializeControls() {
            Styler.GetInstance().MakeupPage(this, Styler.PageStyle.LightGray);

            // Must happen before the styling and before any handler runs, since each handler reads
            // CurrentDevice through this context.
            this.BindingContext = new WeeklyCalendarViewModel(_device);

            Styler.GetInstance().MakeupButton(btnSync, Styler.buttonStyle.Blue | Styler.buttonStyle.Title| Styler.buttonStyle.WhiteText);
            Styler.GetInstance().MakeupButton(btnDelete, Styler.buttonStyle.Blue | Styler.buttonStyle.Title | Styler.buttonStyle.WhiteText);
            Styler.GetInstance().MakeupLabel(lblContext, Styler.labelStyle.Gray | Styler.labelStyle.WhiteText);
            Styler.GetInstance().MakeupLabel(lblStart, Styler.labelStyle.GrayText);
            Styler.GetInstance().MakeupLabel(lblEnd, Styler.labelStyle.GrayText);
            Styler.GetInstance().MakeupLabel(lbl1, Styler.labelStyle.GrayText);
            Styler.GetInstance().MakeupLabel(lbl2, Styler.labelStyle.GrayText);

			skTitle.BackgroundColor = PriravexColor.Gray63;
        }

        async void onAnimButtonClicked(object sender, EventArgs e) {
            try {
                // Check device status
                if (!((this.BindingContext as WeeklyCalendarViewModel).CurrentDevice.StatusReceived)) {
                    var toast = new ToastConfig(LocalizedStrings.ledPage_colorScreenDenied);
                    toast.SetDuration(2000);
                    UserDialogs.Instance.Toast(toast);
                    // The status request targets the device carried in the button's
                    // CommandParameter, not the view model's CurrentDevice.
                    MeshHelper.StatusRequest(((Device)(sender as Priravex.Control.ImageButton).CommandParameter).DeviceId);
					return;
                }

                // WORKAROUND in order to kep same variables as nearest DeviceInfos Page
                TimedEffectsService.Instance.TimedEffectMode = TimedEffectMode.WeeklySchedule;

                // Propose user to select color
                await Navigation.PushAsync(new ColorPage(
                    Color.FromHex(ColorPreset.Red),
                    (this.BindingContext as WeeklyCalendarViewModel).CurrentDevice, 1));
            }catch(Exception exp) {
                // The handler is async void, so exceptions are caught here and shown as an alert
                // rather than escaping the handler.
                UserDialogs.Instance.Alert(exp.Message, LocalizedStrings.msg_error);
            }
        }

        async void onColorButtonClicked(object sender, EventArgs e) {
			try{
				// Check device status
				if (!((this.BindingContext as WeeklyCalendarViewModel).CurrentDevice.StatusReceived)) {
					var toast = new ToastConfig(LocalizedStrings.ledPage_colorScreenDenied);
					toast.SetDuration(2000);
					UserDialogs.Instance.Toast(toast);
					// Here the device comes from the RoundedBox's Data rather than from a command
					// parameter.
					MeshHelper.StatusRequest(((Device)(sender as RoundedBox).Data).DeviceId);
					return;
				}

				// WORKAROUND in order to kep same variables as nearest DeviceInfos Page
				TimedEffectsService.Instance.TimedEffectMode = TimedEffectMode.WeeklySchedule;

				// Propose user to select color
				await Navigation.PushAsync(new ColorPage(
					(sender as RoundedBox).Color,
					(this.BindingContext as WeeklyCalendarViewModel).CurrentDevice, 0));
			} catch(Exception exp) {
				UserDialogs.Instance.Alert(exp.Message, LocalizedStrings.msg_error);
			}
        }
	}
}
