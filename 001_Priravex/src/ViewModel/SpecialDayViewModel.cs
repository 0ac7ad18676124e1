/*
 * Backs one special-day entry in a calendar list. It holds the entry, its device and the parent
 * calendar view model, and exposes bindable strings and flags whose setters call
 * RaisePropertyChanged. The constructor sets button visibility from the device version, picks a
 * default white color and wires the delete command, then fills the display strings through Update.
 * When a time-range response arrives, OnSpecialDayTimeRangeResponse stores the decoded range on
 * the entry and on the parent's device model, then refreshes the display.
 */
using System;
using System.Linq;
using System.Windows.Input;

using Xamarin.Forms;
using Priravex.BusinessLibrary.Devices;
using Priravex.BusinessLibrary.Mesh;
using Priravex.Localization;
using Priravex.Tools;
using Priravex.BusinessLibrary;
using Device = Priravex.BusinessLibrary.Devices.Device;
using Effect = Priravex.BusinessLibrary.Devices.Effect;

namespace Priravex.ViewModel
{
	public class SpecialDayViewModel : BaseViewModel
	{
        #region prop
        private SpecialDaysCalendarViewModel _parent;

        public Effect AssociatedEffect { get; set; }
        private bool _showButtons;
        public bool ShowButtons 
        {
            get { return _showButtons; }
            set
            {
                _showButtons = value;
                RaisePropertyChanged();
            }
        }

        private bool _showAnimButton;
        public bool ShowAnimButton
        {
            get { return _showAnimButton; }
            set
            {
                _showAnimButton = value;
                RaisePropertyChanged();
            }
        }

        private bool _showColorButton;
        public bool ShowColorButton
        {
            get { return _showColorButton; }
            set
            {
                _showColorButton = value;
                RaisePropertyChanged();
            }
        }

        private Color _color;
        public Color MyColor
        {
            get { return _color; }
            set
            {
                _color = value;
                RaisePropertyChanged();
            }
        }

        private Device _device;
        public Device Device
        {
            get { return _device; }
            set
            {
                _device = value;
                RaisePropertyChanged();
            }
        }

        private string _date;
        public string Date
        {
            get { return _date; }
            set
            {
                _date = value;
                RaisePropertyChanged();
            }
        }

        private string _timeRange1;
        public string TimeRange1
        {
            get { return _timeRange1; }
            set
            {
                _timeRange1 = value;
                RaisePropertyChanged();
            }
        }

        private string _timeRange2;
        public string TimeRange2
        {
            get { return _timeRange2; }
            set
            {
                _timeRange2 = value;
                RaisePropertyChanged();
            }
        }

        private SpecialDay _specialDay;
        public SpecialDay SpecialDay
        {
            get { return _specialDay; }
            // Unlike the other setters, this raises no notification and does not refresh Date or
            // the time ranges, so call Update after replacing the entry.
            set { _specialDay = value; }
        }

        public ICommand DeleteOne { get; set; }
        #endregion

        public SpecialDayViewModel(SpecialDaysCalendarViewModel parent, SpecialDay specialDay, Device device)
        {
            
            _parent = parent;
            _specialDay = specialDay;
            _device = device;
            AssociatedEffect = Effect.GetEffect(Effect.Type.SIMPLE_COLOR, BasicColor.WHITE);

            // ShowButtons is true only when the device version is at least
            // VersionMin.ColorButtonCalendar; older devices hide them.
            if (device.Version >= VersionMin.ColorButtonCalendar)
            {
                ShowButtons = true;
            }
            else
            {
                ShowButtons = false;
            }

            // Both flags still hold their default false in a new instance, so this branch always
            // runs and turns the color button on.
            if (!ShowAnimButton && !ShowColorButton)
            {
                ShowColorButton = true;
                // Devices that report X1 support get the FullWhiteX1 preset instead of FullWhite.
                if (device.SupportX1())
                {
                    MyColor = Color.FromHex(ColorPreset.FullWhiteX1);
                }
                else
                {
                    MyColor = Color.FromHex(ColorPreset.FullWhite);
                }
                
            }

            // Nothing changes unless the user confirms the alert. Then the delete is sent over the
            // mesh, and the day is removed from the parent's device model and from the parent's
            // list, in that order. These steps go through _parent.Device, not the _device field.
            DeleteOne = new Command(async () =>
            {
                if(await Application.Current.MainPage.DisplayAlert("", LocalizedStrings.action_DeleteRequest, LocalizedStrings.action_OK, LocalizedStrings.action_Cancel))
                {
                		
                    MeshHelper.DeleteDay(_parent.Device.DeviceId, _specialDay.Index);
                    // The mesh call takes Index as it is, while the device model takes it cast to
                    // int.
                    _parent.Device.RemoveSpecialDay((int)_specialDay.Index);
                    _parent.DeleteOneSpecialDayFromList(this);
                }

            });

            
            // Runs last so that Date and both time-range strings are built from the entry assigned
            // above.
            Update();
           
        }

        public void OnSpecialDayTimeRangeResponse(byte[] data)
        {
            // The decoded pair's Value becomes this entry's range, and both Key and Value go to
            // the parent's device model.
            var res = MeshHelper.GetTimeRange(data);
			_specialDay.TimeRangePriravexH1 = res.Value;
                                             
            _parent.Device.SetSpecialDayTimeRange(res.Key, res.Value);
            
            Update();
        }

        /// <summary>
        /// Rebuilds the three display strings from the current entry; each assignment calls
        /// RaisePropertyChanged.
        /// </summary>
        public void Update()
        {
            Date = _specialDay.ToString();

			TimeRange1 = _specialDay.TimeRangePriravexH1.Time1ToString();
			TimeRange2 = _specialDay.TimeRangePriravexH1.Time2ToString();
        }
    }
}
