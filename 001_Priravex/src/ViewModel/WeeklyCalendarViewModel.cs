/*
 * Drives a weekly schedule screen for one mesh device: it loads each day's two time ranges from
 * the device, lets the user pick days and edit times, and writes the result back. Loading is a
 * sweep: initWeeklyCalendar asks for day 0, and onWeeklyCalendarResponse stores each answer,
 * highlights days that have a range and asks for the next day until day 6, while one-shot timers
 * retry a silent day. The four time properties write straight into the device model's range for
 * _currentIndexDay, which the day switches set. InitEvents must run before loading or the device
 * answers go unheard; DeinitEvents and StopTimer undo that setup.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Priravex.BusinessLibrary.Mesh;
using Priravex.BusinessLibrary.Mesh.Events;
using Priravex.Localization;
using Priravex.Services;
using Splat;
using Xamarin.Forms;
using Priravex.BusinessLibrary.Devices;
using System.Threading;
using Device = Priravex.BusinessLibrary.Devices.Device;

namespace Priravex.ViewModel
{
    /// <summary>
    /// Day indexes follow the device numbering 0 = Sunday through 6 = Saturday, and _daysChecked,
    /// makeDayOn, the weekly requests and the save loop all use that same scheme.
    /// </summary>
    public class WeeklyCalendarViewModel : BaseViewModel
    {
        #region Properties rendered
        /// <summary>
        /// The day colors are set to Black by initWeeklyCalendar and turn Aqua in makeDayOn when
        /// the device reports a non-zero range for that day.
        /// </summary>
        private Color _mondayColor;
        public Color MondayColor
        {
            get { return _mondayColor; }
            set { _mondayColor = value; RaisePropertyChanged(); }
        }

        private Color _tuesdayColor;
        public Color TuesdayColor
        {
            get { return _tuesdayColor; }
            set { _tuesdayColor = value; RaisePropertyChanged(); }
        }

        private Color _wednesdayColor;
        public Color WednesdayColor
        {
            get { return _wednesdayColor; }
            set { _wednesdayColor = value; RaisePropertyChanged(); }
        }

        private Color _thursdayColor;
        public Color ThursdayColor
        {
            get { return _thursdayColor; }
            set { _thursdayColor = value; RaisePropertyChanged(); }
        }


        private Color _fridayColor;
        public Color FridayColor
        {
            get { return _fridayColor; }
            set { _fridayColor = value; RaisePropertyChanged(); }
        }

        private Color _saturdayColor;
        public Color SaturdayColor
        {
            get { return _saturdayColor; }
            set { _saturdayColor = value; RaisePropertyChanged(); }
        }

        private Color _sundayColor;
        public Color SundayColor
        {
            get { return _sundayColor; }
            set { _sundayColor = value; RaisePropertyChanged(); }
        }



        /// <summary>
        /// Marks which days the next save or delete applies to, indexed 0 = Sunday to 6 = Saturday;
        /// the Switched setters keep it in step with the switches.
        /// </summary>
        private bool[] _daysChecked = new bool[7];

        /**
         * All Switcher connected to Switch Control
         */
        private bool _mondaySwitched;
        /// <summary>
        /// Turning a switch on makes that day current. _currentIndexDay is set before getTimeRange
        /// so that the time setters it fires write the loaded range back to the same day, and the
        /// day is passed to TimedEffectsService. Turning it off only clears the flag and leaves the
        /// current day and times as they were.
        /// </summary>
        public bool MondaySwitched
        {
            get { return _mondaySwitched; }
            set
            {
                _mondaySwitched = value;
                _daysChecked[1] = value;
                if (_mondaySwitched)
                {
                    _currentIndexDay = 1;
                    getTimeRange(_currentIndexDay);
                    TimedEffectsService.Instance.SetCurrentWeeklyDay(_currentIndexDay);
                }
                RaisePropertyChanged();
            }
        }

        private bool _tuesdaySwitched;
        public bool TuesdaySwitched
        {
            get { return _tuesdaySwitched; }
            set
            {
                _tuesdaySwitched = value;
                _daysChecked[2] = value;
                if (_tuesdaySwitched)
                {
                    _currentIndexDay = 2;
                    getTimeRange(_currentIndexDay);
                    TimedEffectsService.Instance.SetCurrentWeeklyDay(_currentIndexDay);
                }
                RaisePropertyChanged();
            }
        }
        private bool _wednesdaySwitched;
        public bool WednesdaySwitched
        {
            get { return _wednesdaySwitched; }
            set
            {
                _wednesdaySwitched = value;
                _daysChecked[3] = value;
                if (_wednesdaySwitched)
                {
                    _currentIndexDay = 3;
                    getTimeRange(_currentIndexDay);
                    TimedEffectsService.Instance.SetCurrentWeeklyDay(_currentIndexDay);
                }
                RaisePropertyChanged();
            }
        }

        private bool _thursdaySwitched;
        public bool ThursdaySwitched
        {
            get { return _thursdaySwitched; }
            set
            {
                _thursdaySwitched = value;
                _daysChecked[4] = value;
                if (_thursdaySwitched)
                {
                    _currentIndexDay = 4;
                    getTimeRange(_currentIndexDay);
                    TimedEffectsService.Instance.SetCurrentWeeklyDay(_currentIndexDay);
                }
                RaisePropertyChanged();
            }
        }

        private bool _fridaySwitched;
        public bool FridaySwitched
        {
            get { return _fridaySwitched; }
            set
            {
                _fridaySwitched = value;
                _daysChecked[5] = value;
                if (_fridaySwitched)
                {
                    _currentIndexDay = 5;
                    getTimeRange(_currentIndexDay);
                    TimedEffectsService.Instance.SetCurrentWeeklyDay(_currentIndexDay);
                }
                RaisePropertyChanged();
            }
        }

        private bool _saturdaySwitched;
        public bool SaturdaySwitched
        {
            get { return _saturdaySwitched; }
            set
            {
                _saturdaySwitched = value;
                _daysChecked[6] = value;
                if (_saturdaySwitched)
                {
                    _currentIndexDay = 6;
                    getTimeRange(_currentIndexDay);
                    TimedEffectsService.Instance.SetCurrentWeeklyDay(_currentIndexDay);
                }
                RaisePropertyChanged();
            }
        }

        private bool _sundaySwitched;
        public bool SundaySwitched
        {
            get { return _sundaySwitched; }
            set
            {
                _sundaySwitched = value;
                // Sunday uses index 0, not 7, matching the device day numbering used throughout.
                _daysChecked[0] = value;
                if (_sundaySwitched)
                {
                    _currentIndexDay = 0;
                    getTimeRange(_currentIndexDay);
                    TimedEffectsService.Instance.SetCurrentWeeklyDay(_currentIndexDay);
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts true; the setter acts on every assignment, not only on a change of value.
        /// </summary>
        private bool isLoading = true;
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                // Setting true while a timeout timer exists replaces that timer, restarting the 30
                // s window without showing the dialog a second time; otherwise the loading dialog
                // is shown. If nothing clears it, the timer sets false after 30000 ms and hides
                // the dialog.
                if (isLoading)
                {
                    if (m_timerWeeklyTimeOut != null)
                    {
                        m_timerWeeklyTimeOut.Dispose();
                        m_timerWeeklyTimeOut = null;
                    }
                    else
                    {
                        UserDialogs.Instance.ShowLoading(LocalizedStrings.msg_loading);
                    }
                    // Due 30000 ms with period 0, so it fires once, on a thread-pool thread.
                    m_timerWeeklyTimeOut = new Timer(state => {
                        IsLoading = false;
                    }, null, 30000, 0);
                }
                else
                {
                    // Hiding the dialog and then dropping the timer ends both the dialog and any
                    // pending timeout.
                    UserDialogs.Instance.HideLoading();
                    if (m_timerWeeklyTimeOut != null)
                    {
                        m_timerWeeklyTimeOut.Dispose();
                        m_timerWeeklyTimeOut = null;
                    }
                }
            }
        }

        /// <summary>
        /// Each of the four time setters rebuilds the whole TimeRangePriravex from all four current
        /// values and stores it for _currentIndexDay, so editing one bound updates that day on the
        /// device model at once. Hours and minutes are cast to byte; a TimeSpan under a day gives
        /// 0..23 and 0..59, so 07:30 becomes 7 and 30.
        /// </summary>
        private TimeSpan _time1Start;
        public TimeSpan Time1Start
        {
            get { return _time1Start; }
            set {
                    _time1Start = value;
                    CurrentDevice.SetWeeklyTimeRange(_currentIndexDay, 
                                                     new TimeRangePriravex((byte)Time1Start.Hours, (byte)Time1Start.Minutes,
                                                              (byte)Time1End.Hours, (byte)Time1End.Minutes,
                                                              (byte)Time2Start.Hours, (byte)Time2Start.Minutes,
                                                              (byte)Time2End.Hours, (byte)Time2End.Minutes));
                    RaisePropertyChanged();

                }
        }

        private TimeSpan _time1End;
        /// <summary>
        /// While getTimeRange assigns the four values in turn, the intermediate writes mix new and
        /// old bounds; only after the fourth assignment does the stored range match the loaded one.
        /// </summary>
        public TimeSpan Time1End
        {
            get { return _time1End; }
            set { 
                _time1End = value;
                CurrentDevice.SetWeeklyTimeRange(_currentIndexDay,
                                                 new TimeRangePriravex((byte)Time1Start.Hours, (byte)Time1Start.Minutes,
                                                           (byte)Time1End.Hours, (byte)Time1End.Minutes,
                                                           (byte)Time2Start.Hours, (byte)Time2Start.Minutes,
                                                           (byte)Time2End.Hours, (byte)Time2End.Minutes));
                RaisePropertyChanged();
            }
        }

        private TimeSpan _time2Start;
        public TimeSpan Time2Start
        {
            get { return _time2Start; }
            set { 
                _time2Start = value;
                CurrentDevice.SetWeeklyTimeRange(_currentIndexDay,
                                                 new TimeRangePriravex((byte)Time1Start.Hours, (byte)Time1Start.Minutes,
                                                           (byte)Time1End.Hours, (byte)Time1End.Minutes,
                                                           (byte)Time2Start.Hours, (byte)Time2Start.Minutes,
                                                           (byte)Time2End.Hours, (byte)Time2End.Minutes));
                RaisePropertyChanged();
            }
        }

        private TimeSpan _time2End;
        public TimeSpan Time2End
        {
            get { return _time2End; }
            set { 
                _time2End = value; 
                CurrentDevice.SetWeeklyTimeRange(_currentIndexDay,
                                                 new TimeRangePriravex((byte)Time1Start.Hours, (byte)Time1Start.Minutes,
                                                           (byte)Time1End.Hours, (byte)Time1End.Minutes,
                                                           (byte)Time2Start.Hours, (byte)Time2Start.Minutes,
                                                           (byte)Time2End.Hours, (byte)Time2End.Minutes));
                RaisePropertyChanged();
            }
        }

        private WeeklyViewModel weeklyViewModel;

        public WeeklyViewModel WeeklyViewModel
        {
            get { return weeklyViewModel; }
            set { weeklyViewModel = value; RaisePropertyChanged(); }
        }


        private string _dateToday;
        /// <summary>
        /// Filled by onDateTimeResponse with the device's clock; it shows "..." until the first
        /// answer arrives.
        /// </summary>
        public string DateToday
        {
            get { return _dateToday; }
            set { _dateToday = value; RaisePropertyChanged(); }
        }

        private bool _isSpinnerVisible;
        public bool IsSpinnerVisible
        {
            get { return _isSpinnerVisible; }
            set { _isSpinnerVisible = value; RaisePropertyChanged(); }
        }

        private Device _currentDevice;
        /// <summary>
        /// Unlike the other properties, this setter raises no change notification.
        /// </summary>
        public Device CurrentDevice
        {
            get { return _currentDevice; }
            set { _currentDevice = value; }
        }

        #endregion

        #region Commands

        public ICommand ChangeTime { get; set; }
        public ICommand Synchronization { get; set; }
        public ICommand Delete { get; set; }
        #endregion


        public WeeklyCalendarViewModel(Device device)
        {
            // _currentDevice is assigned before the time properties because their setters call
            // CurrentDevice.SetWeeklyTimeRange. With _currentIndexDay still 0, the four
            // assignments below store a 00:00 range for Sunday on the device model.
            _currentDevice = device;

            Time1Start = new TimeSpan(0, 0, 0);
            Time1End = new TimeSpan(0, 0, 0);
            Time2Start = new TimeSpan(0, 0, 0);
            Time2End = new TimeSpan(0, 0, 0);
            IsSpinnerVisible = false;
            DateToday = "...";

            // Saves every checked day with the times currently on screen.
            Synchronization = new Command(() => {
                SaveWeeklyCalendar();
            });
            Delete = new Command(async () => {
                // The confirmation is shown on the topmost page of the navigation stack, the entry
                // at Count - 1; only an OK answer deletes.
                var answer = await Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 1].DisplayAlert("...", LocalizedStrings.weeklyCalendarPage_msgDeleteWeeklySchedule, LocalizedStrings.action_OK, LocalizedStrings.action_Cancel);
                if (answer)
                {
                    DeleteWeeklyCalendar();
                }
            });

            
            WeeklyViewModel = new WeeklyViewModel();
        }

        /// <summary>
        /// The day that the time setters and the switches act on.
        /// </summary>
        private int _currentIndexDay;
        /// <summary>
        /// The day the load sweep is waiting for; it runs from 0 to 6 and reaches 7 when the sweep
        /// ends.
        /// </summary>
        private int _currentIndexDayToThreat;

        /// <summary>
        /// Allow to recover information from Weekly Calendar
        /// </summary>
        public async void initWeeklyCalendar()
        {
            // All day colors are reset before the sweep so that only days found non-zero this time
            // end up Aqua. IsLoading = true shows the dialog and arms the 30 s cap on the whole
            // sweep.
            IsLoading = true;
            SaturdayColor = Color.Black;
            SundayColor = Color.Black;
            MondayColor = Color.Black;
            TuesdayColor = Color.Black;
            WednesdayColor = Color.Black;
            ThursdayColor = Color.Black;
            FridayColor = Color.Black;
            _currentIndexDayToThreat = 0;
            
            // The sweep starts at Sunday; each accepted answer asks for the next day.
            MeshHelper.GetWeeklyTimeRangeRequest(_currentDevice.DeviceId, (byte)_currentIndexDayToThreat);

            // One-shot retry for day 0 after 6000 ms. It reads _currentIndexDayToThreat when it
            // fires and disposes itself after sending; an answer for day 0 disposes it earlier in
            // onWeeklyCalendarResponse.
            _timerWeeklyRequest = new Timer(state =>
            {
                MeshHelper.GetWeeklyTimeRangeRequest(_currentDevice.DeviceId, (byte)_currentIndexDayToThreat);

                _timerWeeklyRequest.Dispose();

            }, null, 6000, 0);

        }

        /// <summary>
        /// Loads a stored range into the four time properties. When the device model returns null
        /// for the day, the times on screen stay as they are, and nothing is written for the new
        /// current day until the next edit.
        /// </summary>
        private void getTimeRange(int indexDay)
        {
            TimeRangePriravex timeRange = CurrentDevice.GetTimeRange(indexDay);
            if (timeRange != null)
            {
                // Hour and minute fields are widened to int, and seconds are always 0.
                Time1Start = new TimeSpan((int)timeRange.Start1Hour, (int)timeRange.Start1Minute, 0);
                Time1End = new TimeSpan((int)timeRange.End1Hour, (int)timeRange.End1Minute, 0);
                Time2Start = new TimeSpan((int)timeRange.Start2Hour, (int)timeRange.Start2Minute, 0);
                Time2End = new TimeSpan((int)timeRange.End2Hour, (int)timeRange.End2Minute, 0);
            }
        }

        /// <summary>
        /// _timerDateTimeRequest polls the device clock, _timerWeeklyRequest retries a weekly day
        /// request, and m_timerWeeklyTimeOut caps the loading dialog at 30 s.
        /// </summary>
        private Timer _timerDateTimeRequest;
        private Timer _timerWeeklyRequest;
        private Timer m_timerWeeklyTimeOut;

        private void onDateTimeResponse(object sender, MessageTransparentResponseEventArgs e)
        {
            // Byte 0 of the payload is skipped, and bytes 1 to 5 hold the encoded date passed to
            // DecodeDateTime. ConstrainedCopy throws if e.Data has fewer than 6 bytes.
            byte[] date = new byte[5];

            // Take the date from Mesh
            System.Array.ConstrainedCopy(e.Data, 1, date, 0, 5);
            var currentDate = MeshHelper.DecodeDateTime(date);
            var result = MeshHelper.CheckDateTime(CurrentDevice.DeviceId, currentDate);
            
            // Gives the short date in the current culture followed by the weekday name and the
            // 24-hour time, for example a date then " - Monday - 14:05".
            DateToday = currentDate.ToString("d") + currentDate.ToString(" - dddd - HH:mm");

            // Polling of the device clock stops once CheckDateTime accepts the received time.
            // Until then, StartTimer keeps requesting it every 10 s. The weekly retry goes on.
            if (result)
            {
                _timerDateTimeRequest.Dispose();
            }
        }

        /**
         * This function is called when Device send back a weekly calendar response
         */
        private Object locker = new object();
        /// <summary>
        /// Handles one day's range from the device. An answer counts only for the day the sweep
        /// awaits and only while loading, so a duplicate from a retry, a late answer after the 30 s
        /// timeout, or an answer for another day is dropped. locker serializes these answers with
        /// onStoredEffectResponse.
        /// </summary>
        private void onWeeklyCalendarResponse(object sender, MessageTransparentResponseEventArgs e)
        {
            lock (locker)
            {
                // Key is the day index and Value is the decoded TimeRangePriravex.
                var tr = MeshHelper.GetTimeRange(e.Data);
                var day = tr.Key;

                if (day == _currentIndexDayToThreat && IsLoading)
                {
                    // Setting true again while the timeout timer exists restarts the 30 s window,
                    // so the cap counts from the last accepted answer rather than from the start
                    // of the sweep.
                    IsLoading = true;
                    if (_timerWeeklyRequest != null)
                    {
                        // Stops the retry for the day that has just been answered.
                        _timerWeeklyRequest.Dispose();
                    }

                    // An all-zero range means the day has no schedule: nothing is stored and the
                    // day stays Black, but the sweep still moves on.
                    if (tr.Value.IsZero() == false)
                    {
                        CurrentDevice.SetWeeklyTimeRange(tr.Key, tr.Value);
                        // Stored effect slots are numbered day + 1, so Sunday is slot 1 and
                        // Saturday is slot 7; SaveWeeklyCalendar uses the same numbering.
                        MeshHelper.GetStoredEffectRequest(CurrentDevice.DeviceId, (byte)(day + 1));
                        // Waits 500 ms synchronously, while still holding the lock, before marking
                        // the day.
                        Task.Delay(500).Wait();
                        makeDayOn(day);
                    }
                    // For example, after Saturday (6) the index becomes 7, no further request is
                    // sent, and loading ends.
                    _currentIndexDayToThreat = _currentIndexDayToThreat + 1;

                    if (_currentIndexDayToThreat < 7)
                    {
                        MeshHelper.GetWeeklyTimeRangeRequest(_currentDevice.DeviceId, (byte)_currentIndexDayToThreat);

                        // Retries the same day once after 6000 ms if no response comes.
                        // The timer is disposed before the request, so an answer that stores the
                        // next day's timer keeps it.
                        _timerWeeklyRequest = new Timer(async state =>
                        {
                            _timerWeeklyRequest.Dispose();
                            MeshHelper.GetWeeklyTimeRangeRequest(_currentDevice.DeviceId, (byte)_currentIndexDayToThreat);
                            await Task.Delay(500);

                        }, null, 6000, 0);

                    }
                    else
                    {
                        // Hides the dialog and drops the timeout timer.
                        IsLoading = false;
                    }
                    
                    
                }
            }
        }

        /// <summary>
        /// Marks a day that has a schedule; an index outside 0..6 matches no case and changes
        /// nothing.
        /// </summary>
        private void makeDayOn(int day)
        {
            switch (day)
            {
                case 00:
                    {
                        SundayColor = Color.Aqua;
                        break;
                    }
                case 01:
                    {
                        MondayColor = Color.Aqua;
                        break;
                    }
                case 02:
                    {
                        TuesdayColor = Color.Aqua;
                        break;
                    }
                case 03:
                    {
                        WednesdayColor = Color.Aqua;
                        break;
                    }
                case 04:
                    {
                        ThursdayColor = Color.Aqua;
                        break;
                    }
                case 05:
                    {
                        FridayColor = Color.Aqua;
                        break;
                    }
                case 06:
                    {
                        SaturdayColor = Color.Aqua;
                        break;
                    }
            }
        }

        /// <summary>
        /// Hands the raw payload to TimedEffectsService under the same lock as the weekly handler.
        /// </summary>
        private void onStoredEffectResponse(object sender, MessageTransparentResponseEventArgs e)
        {
            lock (locker)
            {
                TimedEffectsService.Instance.SetRetrievedWeeklyEffect(e.Data);
            }
        }

        /// <summary>
        /// Writes the four times on screen into every checked day, so all checked days get
        /// identical ranges. For each checked day it sends, 500 ms apart, the effect from
        /// TimedEffectsService if one is set, the day's group bitmask and the encoded range. It
        /// then switches the device to calendar mode and reloads through initWeeklyCalendar.
        /// </summary>
        public async void SaveWeeklyCalendar()
        {
            UserDialogs.Instance.ShowLoading(LocalizedStrings.msg_saving);
            for (byte i = 0; i < 7; i++)
            {
                byte[] params_date = new byte[6];
                if (_daysChecked[i] == true)
                {
                    //save in associated slot

                    TimeRangePriravex newTimeRange = new TimeRangePriravex();
                    newTimeRange.Start1Hour = (byte)Time1Start.Hours;
                    newTimeRange.Start1Minute = (byte)Time1Start.Minutes;
                    newTimeRange.End1Hour = (byte)Time1End.Hours;
                    newTimeRange.End1Minute = (byte)Time1End.Minutes;
                    newTimeRange.Start2Hour = (byte)Time2Start.Hours;
                    newTimeRange.Start2Minute = (byte)Time2Start.Minutes;
                    newTimeRange.End2Hour = (byte)Time2End.Hours;
                    newTimeRange.End2Minute = (byte)Time2End.Minutes;

                    // The range is stored on the device model first and read back with
                    // GetTimeRange for encoding, so the bytes sent match what the model holds for
                    // day i.
                    _currentDevice.SetWeeklyTimeRange(i, newTimeRange);

                    // save time range conter
                    params_date = MeshHelper.EncodeTimeRange(_currentDevice.GetTimeRange(i), i);

                    // Uses one bit per day: Wednesday, i = 3, gives 1 << 3 = 0x08, and Sunday
                    // gives 0x01.
                    var byteDay = (byte)(1 << i);

                    //save affected effect
                    if (TimedEffectsService.Instance.currentWeeklySlot?.AssociatedEffect != null)
                    {
                        // The same effect is sent to each checked day's slot, i + 1.
                        MeshHelper.StoreEffect(_currentDevice.DeviceId, (byte)(i + 1), TimedEffectsService.Instance.currentWeeklySlot.AssociatedEffect);
                        await Task.Delay(500);
                    }
                    // send order to notify data
                    MeshHelper.SetWeeklyGroup(_currentDevice.DeviceId, i, byteDay);

                    // The pauses space out the mesh messages, which go in the order effect, group,
                    // then range.
                    await Task.Delay(500);

                    MeshHelper.SetGroupTimeRange(_currentDevice.DeviceId, params_date);
                    await Task.Delay(500);
                }
                params_date = null;
            }

            // Calendar mode is set even when no day is checked.
            MeshHelper.SetPowerMode(_currentDevice.DeviceId, PowerMode.CALENDAR);
            // PowerState mirrors the new mode on the device model.
            _currentDevice.PowerState = (byte)PowerMode.CALENDAR;

            //Update UI
            initWeeklyCalendar();

        }

        /// <summary>
        /// Follows SaveWeeklyCalendar for checked days, but sends a freshly constructed
        /// TimeRangePriravex and no effect, and leaves the power mode unchanged.
        /// </summary>
        public async void DeleteWeeklyCalendar()
        {
            UserDialogs.Instance.ShowLoading(LocalizedStrings.msg_deleting);
            for (byte i = 0; i < 7; i++)
            {
                byte[] params_date = new byte[6];

                if (_daysChecked[i] == true)
                {
                    TimeRangePriravex newTimeRange = new TimeRangePriravex();

                    //save in associated slot
                    CurrentDevice.SetWeeklyTimeRange(i, newTimeRange);
                    // Unlike the save path, the new range is encoded directly rather than read
                    // back from the device model.
                    params_date = MeshHelper.EncodeTimeRange(newTimeRange, i);

                    //re-init
                    Time1Start = TimeSpan.Zero;
                    // These setters write a 00:00 range to _currentIndexDay, not to i, so the
                    // current day on the model is overwritten as well, once for each checked day.
                    Time1End = TimeSpan.Zero;
                    Time2Start = TimeSpan.Zero;
                    Time2End = TimeSpan.Zero;

                    var byteDay = (byte)(1 << i);

                    // Uses the same bitmask and 500 ms spacing as saving.
                    MeshHelper.SetWeeklyGroup(CurrentDevice.DeviceId, i, byteDay);
                    await Task.Delay(500);
                    MeshHelper.SetGroupTimeRange(CurrentDevice.DeviceId, params_date);
                    await Task.Delay(500);
                }
                params_date = null;
            }

            //Update UI
            initWeeklyCalendar();
        }

        public void StartTimer()
        {
            // Requests the device clock at once (due 0) and then every 10000 ms until
            // onDateTimeResponse or StopTimer disposes the timer.
            _timerDateTimeRequest = new Timer(state =>
            {
                MeshHelper.DateTimeRequest(CurrentDevice.DeviceId);
            }, null, 0, 10000);
        }

        public void StopTimer()
        {
            // StartTimer must have run first, because this field is disposed without a null check.
            _timerDateTimeRequest.Dispose();

            // The weekly retry timer is null when no load has started.
            if (_timerWeeklyRequest != null) {
                _timerWeeklyRequest.Dispose();
            }
        }

        public void InitEvents()
        {
            // Each line resolves IDataModelApi from DependencyService. The handlers must be
            // attached before initWeeklyCalendar or StartTimer send requests, or the answers are
            // missed.
            Xamarin.Forms.DependencyService.Get<IDataModelApi>().onWeeklyTimeRangeResponse += onWeeklyCalendarResponse;
            Xamarin.Forms.DependencyService.Get<IDataModelApi>().onDateTimeResponse += onDateTimeResponse;
            Xamarin.Forms.DependencyService.Get<IDataModelApi>().onStoredEffectResponse += onStoredEffectResponse;
        }

        public void DeinitEvents()
        {
            // Detaches the same three handlers; without this the service keeps calling into this
            // view model.
            Xamarin.Forms.DependencyService.Get<IDataModelApi>().onWeeklyTimeRangeResponse -= onWeeklyCalendarResponse;
            Xamarin.Forms.DependencyService.Get<IDataModelApi>().onDateTimeResponse -= onDateTimeResponse;
            Xamarin.Forms.DependencyService.Get<IDataModelApi>().onStoredEffectResponse -= onStoredEffectResponse;
        }

        public override void Dispose()
        {
            // Only forwards to BaseViewModel; timers and event handlers are released by StopTimer
            // and DeinitEvents, not here.
            base.Dispose();
        }
    }
}
