/*
 * Shows and edits a device's special-day calendar, keeping the entries in the list held by
 * TimedEffectsService so other views work on the same collection. requestSpecialDays starts a read
 * chain over the mesh. Each special-day reply leads to a time-range request and a stored-effect
 * request, and each time-range reply asks for the next index, with one-shot retry timers covering
 * lost replies, until the last index closes the loading dialog. Synchronization writes the local
 * list back slot by slot, and Delete clears both sides. InitEvents must run before reading so
 * replies reach the handlers, and StartTimer must run before StopTimer; a ten-second timer keeps
 * the displayed device date and time current.
 */
using Priravex.BusinessLibrary.Devices;
using Priravex.BusinessLibrary.Mesh;
using Priravex.BusinessLibrary.Mesh.Events;
using Priravex.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Priravex.Localization;
using Acr.UserDialogs;
using Device = Priravex.BusinessLibrary.Devices.Device;

namespace Priravex.ViewModel
{
    public class SpecialDaysCalendarViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the first instance constructed; later constructions leave it pointing at that
        /// first one.
        /// </summary>
        public static SpecialDaysCalendarViewModel GetInstance;
        /// <summary>
        /// Repeats the date-time request every 10 s between StartTimer and StopTimer.
        /// </summary>
        private Timer _timerDateTimeRequest;
        public Device Device;
        /// <summary>
        /// One-shot retry for the latest request in the read chain; each step of the chain disposes
        /// and replaces it.
        /// </summary>
        private Timer _timerSpecialDaysRequest;
        /// <summary>
        /// Hides the loading dialog after 30 s if the read chain stalls; Synchronization and Delete
        /// dispose it before they start.
        /// </summary>
        private Timer _timerLoadingTimeOut;

        private string _dateToday;
        private string _noSpecialDays;
        private bool _isSpinnerVisible;

        /// <summary>
        /// Kept in TimedEffectsService rather than in a field here, so every reader of the service
        /// sees the same selection.
        /// </summary>
        public SpecialDayViewModel SpecialDaySelected
        {
            get { return TimedEffectsService.Instance.currentSlot; }
            set { TimedEffectsService.Instance.currentSlot = value; }
        }

        /// <summary>
        /// The getter returns the service's live collection, so Add, Remove or Clear through this
        /// property change the shared list directly.
        /// </summary>
        public ObservableCollection<SpecialDayViewModel> ListSpecialDays
        {
            get { return TimedEffectsService.Instance.GetSpecialDays(); }
            set
            {
                TimedEffectsService.Instance.SetSpecialDays(value);
                RaisePropertyChanged();
            }
        }

        public string DateToday
        {
            get { return _dateToday; }
            set
            {
                _dateToday = value;
                RaisePropertyChanged();
            }
        }

        public string NoSpecialDays
        {
            get { return _noSpecialDays; }
            set
            {
                _noSpecialDays = value;
                RaisePropertyChanged();
            }
        }

        public bool IsSpinnerVisible
        {
            get { return _isSpinnerVisible; }
            set
            {
                _isSpinnerVisible = value;
                RaisePropertyChanged();
            }
        }

        private bool isLoading;
        /// <summary>
        /// Besides storing the flag, showing or hiding the global loading dialog happens here; no
        /// property change is raised.
        /// </summary>
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;

                if (isLoading)
                    UserDialogs.Instance.ShowLoading(LocalizedStrings.msg_loading);
                else
                    UserDialogs.Instance.HideLoading();
            }
        }

        public ICommand AddSpecialDay { get; set; }

        public ICommand Synchronization { get; set; }

        public ICommand Delete { get; set; }

        public SpecialDaysCalendarViewModel(Device device)
        {
            if (GetInstance == null)
            {
                GetInstance = this;
            }

            Device = device;
            // Replaces the shared list with an empty one, so entries from an earlier view are
            // dropped before the read chain refills it.
            ListSpecialDays = new ObservableCollection<SpecialDayViewModel>();
            DateToday = "...";
            // Displays the count against the 16-entry cap, e.g. 3 entries give "3/16".
            NoSpecialDays = TimedEffectsService.Instance.GetSpecialDays().Count + "/16";
            IsSpinnerVisible = false;

            AddSpecialDay = new Command(() =>
           {
               // With 16 or more entries the command does nothing.
               if(TimedEffectsService.Instance.GetSpecialDays().Count < 16)
               {
                   var specialDay = new SpecialDay();
                   ListSpecialDays.Add(new SpecialDayViewModel(this, specialDay, device));
                   // Added to the device without an explicit slot index, unlike the read chain,
                   // which passes the index from the reply.
                   this.Device.AddSpecialDay(specialDay);
                   NoSpecialDays = TimedEffectsService.Instance.GetSpecialDays().Count + "/16";
               }
           });

            Synchronization = new Command(async () =>
            {
                // Stops the 30-second timeout so it cannot hide the dialog while slots are still
                // being written.
                _timerLoadingTimeOut?.Dispose();
                IsLoading = true;

                // delete the existing special days
                MeshHelper.DeleteAllDay(this.Device.DeviceId);

                for (int i = 0; i < ListSpecialDays.Count; i++)
                {
                    if (this.ListSpecialDays[i] != null)
                    {
                        // first: send the effect of the special day
                        MeshHelper.StoreEffect(
                            this.Device.DeviceId,
                            (byte)(0x08 + this.ListSpecialDays[i].SpecialDay.Index),
                            this.ListSpecialDays[i].AssociatedEffect
                        );
                        // The delays space the three messages of each slot; with 4 entries the
                        // loop takes about 6 seconds before the power mode is set.
                        await Task.Delay(500);

                        // second: send its time range
                        MeshHelper.SendDayTimeRange(
                            this.Device.DeviceId,
                            this.ListSpecialDays[i].SpecialDay.Index,
                            this.ListSpecialDays[i].SpecialDay
                        );
                        await Task.Delay(500);

                        // third: send the special day itself
                        MeshHelper.SetSpecialDay(
                            this.Device.DeviceId,
                            this.ListSpecialDays[i].SpecialDay.Index,
                            this.ListSpecialDays[i].SpecialDay
                        );
                        await Task.Delay(500);
                    }
                }

                // put the device on manual mode
                MeshHelper.SetPowerMode(Device.DeviceId, PowerMode.CALENDAR);
                device.PowerState = 2;

                IsLoading = false;
            });

            Delete = new Command(async () =>
            {
                // The confirmation is shown on the top page of the navigation stack; Cancel leaves
                // device and list unchanged.
                bool isOk = await Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 1].DisplayAlert("...", LocalizedStrings.specialDayCalendarPage_msgDeleteAllDays, LocalizedStrings.action_OK, LocalizedStrings.action_Cancel);

                if (isOk)
                {
                    _timerLoadingTimeOut?.Dispose();
                    IsLoading = true;
                    // The device object, the mesh device and the shared list are each cleared, in
                    // that order, before the count is refreshed.
                    Device.ClearAllSpecialDays();

                    MeshHelper.DeleteAllDay(Device.DeviceId);
                    ListSpecialDays.Clear();

                    NoSpecialDays = TimedEffectsService.Instance.GetSpecialDays().Count + "/16";

                    IsLoading = false;
                }
            });

        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public void DeleteOneSpecialDayFromList(SpecialDayViewModel specialDay)
        {
            // Removes the entry only from the shared list; the device keeps the slot until the
            // next Synchronization or Delete rewrites it.
            TimedEffectsService.Instance.GetSpecialDays().Remove(specialDay);
            NoSpecialDays = TimedEffectsService.Instance.GetSpecialDays().Count + "/16";
        }

        public void StartTimer()
        {
            // Fires at once and then every 10 s; replies arrive in onDateTimeResponse.
            _timerDateTimeRequest = new Timer(state =>
            {
                MeshHelper.DateTimeRequest(Device.DeviceId);
            }, null, 0, 10000);
        }

        public void StopTimer()
        {
            // Disposed without a null check, so StartTimer must have run first.
            _timerDateTimeRequest.Dispose();
            _timerSpecialDaysRequest?.Dispose();
        }

        public void InitEvents()
        {
            // Each handler is attached once per call; DeinitEvents must be paired with it so
            // handlers are not attached twice.
            DependencyService.Get<IDataModelApi>().onSpecialDayResponse += onSpecialDayResponse;
            DependencyService.Get<IDataModelApi>().onSpecialDayTimeRangeResponse += onSpecialDayTimeRangeResponse;
            DependencyService.Get<IDataModelApi>().onDateTimeResponse += onDateTimeResponse;
            DependencyService.Get<IDataModelApi>().onStoredEffectResponse += onStoredEffectResponse;
        }

        public void DeinitEvents()
        {
            DependencyService.Get<IDataModelApi>().onSpecialDayResponse -= onSpecialDayResponse;
            DependencyService.Get<IDataModelApi>().onSpecialDayTimeRangeResponse -= onSpecialDayTimeRangeResponse;
            DependencyService.Get<IDataModelApi>().onDateTimeResponse -= onDateTimeResponse;
            DependencyService.Get<IDataModelApi>().onStoredEffectResponse -= onStoredEffectResponse;
        }

        public void UpdateDeviceColor(Device device, Color color)
        {
            // Only the selected entry's color changes; with nothing selected the call has no
            // effect.
            if (this.SpecialDaySelected != null)
                this.SpecialDaySelected.MyColor = color;
        }

        public async void requestSpecialDays()
        {
            IsLoading = true;

            // Safety timeout: loading is hidden after 30 s even if the response chain stalls, unless
            // a synchronization or deletion has started since.
            _timerLoadingTimeOut = new Timer(state =>
            {
                IsLoading = false;
            }, null, 30000, 0);

            // Starts the chain at index 0; later indices are asked by the reply handlers.
            MeshHelper.GetSpecialDayRequest(Device.DeviceId, 0);
            // Fires once after 6 s to repeat the index-0 request, then disposes the timer in the
            // field, so the 3 s period never takes effect.
            _timerSpecialDaysRequest = new Timer(async state =>
            {
                MeshHelper.GetSpecialDayRequest(Device.DeviceId, 0);
                _timerSpecialDaysRequest.Dispose();
            }, null, 6000, 3000);
        }

        #region Events
        private async void onSpecialDayResponse(object sender, MessageTransparentResponseEventArgs e)
        {
            // Reply layout: byte 1 slot index, byte 2 stored-effect index, bytes 3 to 5 year,
            // month and day.
            byte[] data = e.Data;
            byte index = data[1];
            byte indexColor = data[2];
            byte year = data[3];
            byte month = data[4];
            byte day = data[5];

            // A year of 0 marks an empty slot: nothing is added for it and the next index is asked.
            // The last-index check below still runs.
            if (year > 0)
            {
                // Searches a snapshot of the list for an entry with the same slot index, so a
                // repeated reply updates rather than duplicates.
                var specialDay = ListSpecialDays.ToList().Find((item) => {
                    return item.SpecialDay != null && item.SpecialDay.Index == index;
                })?.SpecialDay;
                bool isNew = false;

                if (specialDay == null)
                {
                    specialDay = new SpecialDay();
                    isNew = true;
                }

                specialDay.Day = day;
                specialDay.Month = month;
                specialDay.Year = year;

                // Only a new entry goes on to fetch its time range and effect; an existing entry
                // is just refreshed and no further request is sent from here.
                if (isNew)
                {
                    Device.AddSpecialDay(specialDay, index);
                    // Added straight to the service list, so the view sees it through
                    // ListSpecialDays.
                    TimedEffectsService.Instance.GetSpecialDays().Add(new SpecialDayViewModel(this, specialDay, Device));
                    NoSpecialDays = TimedEffectsService.Instance.GetSpecialDays().Count + "/16";

                    MeshHelper.GetSpecialDateTimeRangeRequest(Device.DeviceId, index);

                    // The effect request follows 500 ms later on a pool thread, spacing it from
                    // the time-range request just sent.
                    Task.Run(async () =>
                    {
                        await Task.Delay(500);
                        MeshHelper.GetStoredEffectRequest(Device.DeviceId, indexColor);
                    });
                    
                    // Replaces the pending retry with one for this slot's time range, sent once
                    // after 6 s if no reply has moved the chain on.
                    _timerSpecialDaysRequest?.Dispose();
                    _timerSpecialDaysRequest = new Timer(async state =>
                    {
                        MeshHelper.GetSpecialDateTimeRangeRequest(Device.DeviceId, index);
                        _timerSpecialDaysRequest.Dispose();
                    }, null, 6000, 3000);
                }
            }
            else if (index + 1 < Device.MAX_SPECIAL_DAYS)
                MeshHelper.GetSpecialDayRequest(Device.DeviceId, (byte)(index + 1));

            // Reaching the last index ends loading whether that slot was empty or filled.
            if (index >= Device.MAX_SPECIAL_DAYS - 1)
                IsLoading = false;
        }

        private void onSpecialDayTimeRangeResponse(object sender, MessageTransparentResponseEventArgs e)
        {
            var buffer = e.Data;
            // The returned key is the slot index the range belongs to, and the value is the range
            // itself.
            KeyValuePair<int, TimeRangePriravex> res = MeshHelper.GetTimeRange(buffer);

            for (int i = 0; i < TimedEffectsService.Instance.GetSpecialDays().Count; ++i)
            {
                var sp = TimedEffectsService.Instance.GetSpecialDays()[i];

                // Applies the range only to the matching entry whose first range is still zero, so
                // a repeated reply for an already filled slot neither reapplies it nor restarts
                // the chain.
                if (sp.SpecialDay.Index == res.Key && sp.SpecialDay.TimeRangePriravexH1.IsZero())
                {
                    sp.OnSpecialDayTimeRangeResponse(buffer);

                    // After applying, the chain moves to the next index with its own 6 s retry.
                    if (res.Key + 1 < Device.MAX_SPECIAL_DAYS)
                    {
                        MeshHelper.GetSpecialDayRequest(Device.DeviceId, (byte)(res.Key + 1));

                        _timerSpecialDaysRequest?.Dispose();
                        _timerSpecialDaysRequest = new Timer(async state =>
                        {
                            MeshHelper.GetSpecialDayRequest(Device.DeviceId, (byte)(res.Key + 1));
                            _timerSpecialDaysRequest.Dispose();
                        }, null, 6000, 3000);
                    }
                }
            }

            // At the last index loading ends and any pending retry is cancelled.
            if (res.Key >= Device.MAX_SPECIAL_DAYS - 1)
            {
                IsLoading = false;
                _timerSpecialDaysRequest?.Dispose();
            }
            else if (res.Value.IsZero())
            {
                // A reply carrying a zero range also moves the chain to the next index, with a
                // fresh retry.
                MeshHelper.GetSpecialDayRequest(Device.DeviceId, (byte)(res.Key + 1));
                _timerSpecialDaysRequest?.Dispose();
                _timerSpecialDaysRequest = new Timer(async (state) =>
                {
                    MeshHelper.GetSpecialDayRequest(Device.DeviceId, (byte)(res.Key + 1));
                    _timerSpecialDaysRequest.Dispose();
                }, null, 6000, 3000);
            }
        }

        private void onStoredEffectResponse(object sender, MessageTransparentResponseEventArgs e)
        {
            byte[] buffer = e.Data;
            // The whole reply buffer goes to the service, which matches it to the entry waiting
            // for an effect.
            TimedEffectsService.Instance.SetRetrievedEffect(buffer);
        }

        private void onDateTimeResponse(object sender, MessageTransparentResponseEventArgs e)
        {
            var buffer = new byte[5];
            // Skips byte 0 and copies the next five bytes, which DecodeDateTime turns into the
            // device clock value.
            Array.ConstrainedCopy(e.Data, 1, buffer, 0, 5);

            var dt = MeshHelper.DecodeDateTime(buffer);
            // The decoded time is passed with the device id to CheckDateTime before it is
            // displayed.
            MeshHelper.CheckDateTime(Device.DeviceId, dt);
            // Shows the culture's short date followed by the weekday name and a 24-hour time,
            // separated by dashes.
            DateToday = string.Format("{0}{1}", dt.ToString("d"), dt.ToString(" - dddd - HH:mm"));
        }
        #endregion
    }
}
