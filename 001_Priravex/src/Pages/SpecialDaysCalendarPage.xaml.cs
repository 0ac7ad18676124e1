/*
 * Lets the user view and edit a device's special days: each list item carries a date and two daily
 * time windows, and its buttons open the color and animation screen. Selecting an item shows an
 * action sheet of its current values, and picking an entry focuses the matching date or time
 * picker. The pickers' PropertyChanged and Unfocused handlers copy the picked values into the
 * SpecialDay of the item kept in _currentSpecialDayViewModel and call Update. The view model is
 * built once as BindingContext, and appearing and disappearing start and stop its timer and
 * events.
 */
using Acr.UserDialogs;
using System.ComponentModel;
using System;
using Xamarin.Forms;
using Priravex.Tools;
using Priravex.BusinessLibrary.Mesh;
using Priravex.BusinessLibrary.Devices;
using Priravex.Services;
using Priravex.ViewModel;
using Device = Priravex.BusinessLibrary.Devices.Device;

namespace Priravex.Pages
{
	public partial class SpecialDaysCalendarPage : ContentPage
    {
        /// <summary>
        /// The item last chosen in the list, set only by LaunchPopup and never cleared, so the
        /// picker handlers keep writing to it after the action sheet closes. It is null until the
        /// first selection, which is why each handler checks it.
        /// </summary>
        SpecialDayViewModel _currentSpecialDayViewModel;
        /// <summary>
        /// Used only to build the view model in initializeControls.
        /// </summary>
        Device _device;
        /// <summary>
        /// Set on the first OnAppearing, so special days are requested once per page instance and
        /// not again when returning from ColorPage.
        /// </summary>
        bool _isActive;

		/// <summary>
		/// The order matters: _device must be set before initializeControls passes it to the view
		/// model, and InitializeComponent must run first because styling uses the named controls.
		/// </summary>
		public SpecialDaysCalendarPage (Device device)
        {
            _device = device;
            InitializeComponent();
            initializeControls();
		}

        protected override void OnDisappearing()
        {
            // Every cast of BindingContext in this page relies on initializeControls having set a
            // SpecialDaysCalendarViewModel.
            TimedEffectsService.Instance.TimedEffectMode = TimedEffectMode.SpecialDay;
            ((SpecialDaysCalendarViewModel)BindingContext).StopTimer();
            ((SpecialDaysCalendarViewModel)BindingContext).DeinitEvents();
        }

        protected override void OnAppearing()
        {
            // Only the first appearance requests the list; later appearances just restart the
            // timer and events.
            if(!_isActive)
            {
                ((SpecialDaysCalendarViewModel)BindingContext).requestSpecialDays();
                _isActive = true;
            }
            ((SpecialDaysCalendarViewModel)BindingContext).StartTimer();
            ((SpecialDaysCalendarViewModel)BindingContext).InitEvents();
        }

        /// <summary>
        /// PropertyChanged fires for every picker property, not only Date, so these values are
        /// rewritten on each change. The year is stored as an offset from 2000 in a byte: 2024
        /// becomes 24, while years outside 2000 to 2255 wrap around in the cast.
        /// </summary>
        void datePicker_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_currentSpecialDayViewModel != null)
            {
                _currentSpecialDayViewModel.SpecialDay.Day = (byte)datePicker.Date.Day;
                _currentSpecialDayViewModel.SpecialDay.Month = (byte)datePicker.Date.Month;
                _currentSpecialDayViewModel.SpecialDay.Year = (byte)(datePicker.Date.Year - 2000);
                _currentSpecialDayViewModel.Update();
            }
        }

        /// <summary>
        /// TimeSpan hours (0 to 23) and minutes (0 to 59) fit a byte without loss, so the casts
        /// keep the picked start of the first window exactly.
        /// </summary>
        void timePickerH1Begin_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_currentSpecialDayViewModel != null)
            {
                _currentSpecialDayViewModel.SpecialDay.TimeRangePriravexH1.Start1Hour = (byte)timePickerH1Begin.Time.Hours;
                _currentSpecialDayViewModel.SpecialDay.TimeRangePriravexH1.Start1Minute = (byte)timePickerH1Begin.Time.Minutes;
                _currentSpecialDayViewModel.Update();
            }

        }

        /// <summary>
        /// Writes the end of the first window; nothing here checks that it falls after the start.
        /// </summary>
        void timePickerH1End_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_currentSpecialDayViewModel != null)
            {
                _currentSpecialDayViewModel.SpecialDay.TimeRangePriravexH1.End1Hour = (byte)timePickerH1End.Time.Hours;
                _currentSpecialDayViewModel.SpecialDay.TimeRangePriravexH1.End1Minute = (byte)timePickerH1End.Time.Minutes;
                _currentSpecialDayViewModel.Update();
            }
        }

        void timePickerH2Begin_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_currentSpecialDayViewModel != null)
            {
                // The second window is also written into TimeRangePriravexH1, through its Start2
                // and End2 fields. There is no separate H2 object.
                _currentSpecialDayViewModel.SpecialDay.TimeRangePriravexH1.Start2Hour = (byte)timePickerH2Begin.Time.Hours;
                _currentSpecialDayViewModel.SpecialDay.TimeRangePriravexH1.Start2Minute = (byte)timePickerH2Begin.Time.Minutes;
                _currentSpecialDayViewModel.Update();
            }
        }

        void timePickerH2End_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_currentSpecialDayViewModel != null)
            {
                _currentSpecialDayViewModel.SpecialDay.TimeRangePriravexH1.End2Hour = (byte)timePickerH2End.Time.Hours;
                _currentSpecialDayViewModel.SpecialDay.TimeRangePriravexH1.End2Minute = (byte)timePickerH2End.Time.Minutes;
                _currentSpecialDayViewModel.Update();
            }
        }

        /// <summary>
        /// LaunchPopup is async void, but it stores the item in _currentSpecialDayViewModel before
        /// its first await, so that field is already set when the selection is recorded on the view
        /// model. LaunchPopup later clears SelectedItem, which raises this event again with null;
        /// the null check skips that call.
        /// </summary>
        void onSpecialDaySelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                LaunchPopup((SpecialDayViewModel)e.SelectedItem);
                ((SpecialDaysCalendarViewModel)BindingContext).SpecialDaySelected = (SpecialDayViewModel)e.SelectedItem;
            }
        }

        /// <summary>
        /// The Unfocused handlers repeat the writes of the PropertyChanged handlers, so the final
        /// value is stored again when the picker closes.
        /// </summary>
        void onDatePickerUnFocused(object sender, EventArgs args)
        {
            if (_currentSpecialDayViewModel != null)
            {
                _currentSpecialDayViewModel.SpecialDay.Day = (byte)datePicker.Date.Day;
                _currentSpecialDayViewModel.SpecialDay.Month = (byte)datePicker.Date.Month;
                _currentSpecialDayViewModel.SpecialDay.Year = (byte)(datePicker.Date.Year - 2000);
                _currentSpecialDayViewModel.Update();
            }
        }

        void onTimePickerH1BeginUnFocused(object sender, EventArgs args)
        {
            if (_currentSpecialDayViewModel != null)
            {
                _currentSpecialDayViewModel.SpecialDay.TimeRangePriravexH1.Start1Hour = (byte)timePickerH1Begin.Time.Hours;
                _currentSpecialDayViewModel.SpecialDay.TimeRangePriravexH1.Start1Minute = (byte)timePickerH1Begin.Time.Minutes;
                _currentSpecialDayViewModel.Update();
            }
        }

        void onTimePickerH1EndUnFocused(object sender, EventArgs args)
        {
            if (_currentSpecialDayViewModel != null)
            {
                _currentSpecialDayViewModel.SpecialDay.TimeRangePriravexH1.End1Hour = (byte)timePickerH1End.Time.Hours;
                _currentSpecialDayViewModel.SpecialDay.TimeRangePriravexH1.End1Minute = (byte)timePickerH1End.Time.Minutes;
                _currentSpecialDayViewModel.Update();
            }
        }

        void onTimePickerH2BeginUnFocused(object sender, EventArgs args)
        {
            if (_currentSpecialDayViewModel != null)
            {
                _currentSpecialDayViewModel.SpecialDay.TimeRangePriravexH1.Start2Hour = (byte)timePickerH2Begin.Time.Hours;
                _currentSpecialDayViewModel.SpecialDay.TimeRangePriravexH1.Start2Minute = (byte)timePickerH2Begin.Time.Minutes;
                _currentSpecialDayViewModel.Update();
            }
        }

        void onTimePickerH2EndUnFocused(object sender, EventArgs args)
        {
            if (_currentSpecialDayViewModel != null)
            {
                _currentSpecialDayViewModel.SpecialDay.TimeRangePriravexH1.End2Hour = (byte)timePickerH2End.Time.Hours;
                _currentSpecialDayViewModel.SpecialDay.TimeRangePriravexH1.End2Minute = (byte)timePickerH2End.Time.Minutes;
                _currentSpecialDayViewModel.Update();
            }
        }

        /// <summary>
        /// The sender is a RoundedBox whose Data holds the Device. While the device's status has
        /// not been received, a toast is shown, a status request is sent and nothing else happens,
        /// so the user must tap again once status arrives.
        /// </summary>
        async void onColorButtonClicked(object sender, EventArgs e)
        {
            if (!((Device)((Control.RoundedBox)sender).Data).StatusReceived)
            {
                ToastConfig toast = new ToastConfig(Localization.LocalizedStrings.ledPage_colorScreenDenied);
                toast.SetDuration(2000);
                UserDialogs.Instance.Toast(toast);
                MeshHelper.StatusRequest(((Device)((Control.RoundedBox)sender).Data).DeviceId);
                return;
            }
            ((SpecialDaysCalendarViewModel)BindingContext).SpecialDaySelected = (SpecialDayViewModel)((Element)((Control.RoundedBox)sender).Parent.Parent).BindingContext;
            Device deviceColorPage = (Device)((Control.RoundedBox)sender).Data;
            TimedEffectsService.Instance.TimedEffectMode = TimedEffectMode.SpecialDay;
            // ColorPage starts from the box's current color, with 0 as its last argument.
            await Navigation.PushAsync(new ColorPage(((Control.RoundedBox)sender).Color, deviceColorPage, 0));
        }

        /// <summary>
        /// Works like onColorButtonClicked, but the Device comes from the ImageButton's
        /// CommandParameter.
        /// </summary>
        async void onAnimButtonClicked(object sender, EventArgs e)
        {
            if (!((Device)((Control.ImageButton)sender).CommandParameter).StatusReceived)
            {
                ToastConfig toast = new ToastConfig(Localization.LocalizedStrings.ledPage_colorScreenDenied);
                toast.SetDuration(2000);
                UserDialogs.Instance.Toast(toast);
                MeshHelper.StatusRequest(((Device)((Control.ImageButton)sender).CommandParameter).DeviceId);
                return;
            }

            ((SpecialDaysCalendarViewModel)BindingContext).SpecialDaySelected = (SpecialDayViewModel)((Element)((Control.ImageButton)sender).Parent.Parent).BindingContext;
            Device deviceAnimPage = (Device)((Control.ImageButton)sender).CommandParameter;
            TimedEffectsService.Instance.TimedEffectMode = TimedEffectMode.SpecialDay;
            // Unlike the color button, this opens ColorPage with the fixed red preset and 1 as its
            // last argument.
            await Navigation.PushAsync(new ColorPage(Color.FromHex(BusinessLibrary.ColorPreset.Red), deviceAnimPage, 1));
        }

        /// <summary>
        /// Shows five entries, each a localized label, " : " and the current value, so the returned
        /// text must be matched back to a label.
        /// </summary>
        async void LaunchPopup(SpecialDayViewModel selectedSpecialDay)
        {
            _currentSpecialDayViewModel = selectedSpecialDay;

            string action = await DisplayActionSheet(Localization.LocalizedStrings.specialDayCalendarPage_lblTimeRange,
                                Localization.LocalizedStrings.action_Cancel,
                                null,
                                Localization.LocalizedStrings.securityPage_lblDate + " : " + selectedSpecialDay.Date,
                                Localization.LocalizedStrings.specialDaycalendarPage_lblH1Start + " : " + selectedSpecialDay.SpecialDay.TimeRangePriravexH1.Time1StartToString(),
                                Localization.LocalizedStrings.specialDaycalendarPage_lblH1End + " : " + selectedSpecialDay.SpecialDay.TimeRangePriravexH1.Time1EndToString(),
                                Localization.LocalizedStrings.specialDaycalendarPage_lblH2Start + " : " + selectedSpecialDay.SpecialDay.TimeRangePriravexH1.Time2StartToString(),
                                Localization.LocalizedStrings.specialDaycalendarPage_lblH2End + " : " + selectedSpecialDay.SpecialDay.TimeRangePriravexH1.Time2EndToString());

            // A dismissed sheet gives null or empty text, and then no picker is focused, though
            // the selection is still cleared below.
            if (!string.IsNullOrEmpty(action))
            {
                // Contains is tested in this order and the first match wins, so reordering these
                // branches changes which picker opens when the entry text holds more than one
                // label.
                if (action.Contains(Localization.LocalizedStrings.securityPage_lblDate))
                {
                    // Focusing opens the picker; its PropertyChanged and Unfocused handlers then
                    // write the chosen value back to _currentSpecialDayViewModel.
                    datePicker.Focus();
                }
                else if (action.Contains(Localization.LocalizedStrings.specialDaycalendarPage_lblH1Start))
                {
                    timePickerH1Begin.Focus();
                }
                else if(action.Contains(Localization.LocalizedStrings.specialDaycalendarPage_lblH1End))
                {
                    timePickerH1End.Focus();
                }
                else if(action.Contains(Localization.LocalizedStrings.specialDaycalendarPage_lblH2Start))
                {
                    timePickerH2Begin.Focus();
                }
                else if(action.Contains(Localization.LocalizedStrings.specialDaycalendarPage_lblH2End))
                {
                    timePickerH2End.Focus();
                }
            }
            // Clearing the selection lets the same item be chosen again, and it raises
            // onSpecialDaySelected once more with null.
            specialDaysView.SelectedItem = null;
        }

        void initializeControls()
        {
            Styler.GetInstance().MakeupPage(this, Styler.PageStyle.LightGray);
            // The view model is created here, after the page style and before the remaining
            // controls are styled.
            BindingContext = new SpecialDaysCalendarViewModel(_device);
            Styler.GetInstance().MakeupButton(btnSync, Styler.buttonStyle.Blue | Styler.buttonStyle.Title | Styler.buttonStyle.WhiteText);
            Styler.GetInstance().MakeupButton(btnDelete, Styler.buttonStyle.Blue | Styler.buttonStyle.Title | Styler.buttonStyle.WhiteText);
            Styler.GetInstance().MakeupLabel(lblContext, Styler.labelStyle.Gray | Styler.labelStyle.WhiteText);
            Styler.GetInstance().MakeupLabel(lblNoSpecialDays, Styler.labelStyle.GrayText);
            Styler.GetInstance().MakeupView(specialDaysView, Styler.viewStyle.Transparent);
            skTitle.BackgroundColor = PriravexColor.Gray63;
        }
    }
}
