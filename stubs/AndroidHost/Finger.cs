// The finger of the phone stand-in: tap, hold, type, set, touch, back and the camera's scan, on what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;
using TimePicker = Xamarin.Forms.TimePicker;
using View = Xamarin.Forms.View;
using DatePicker = Xamarin.Forms.DatePicker;

namespace Priravex.Stubs.AndroidHost
{
    static class Finger
    {
        sealed class Refused : Exception
        {
            public Refused(string message) : base(message) { }
        }

        public static void Do(string verb, string args)
        {
            try
            {
                var (x, rest) = Split(args);
                switch (verb)
                {
                    case "tap": Tap(Find(Unquote(args))); break;
                    case "hold": Hold(Find(Unquote(args))); break;
                    case "type": Type(Find(x), rest); break;
                    case "set": Set(Find(x), rest); break;
                    case "touch": Touch(Find(x), rest); break;
                    case "scan": Scan(args); break;
                    case "back": Back(); break;
                    default: throw new Refused("unknown command: " + verb);
                }
            }
            catch (Refused e)
            {
                Console.WriteLine("! " + e.Message);
            }
        }

        // X is the first word, or a "quoted text".
        static (string, string) Split(string args)
        {
            var end = args.StartsWith("\"") ? args.IndexOf('"', 1) + 1 : args.IndexOf(' ');
            return end <= 0 ? (Unquote(args), "") : (Unquote(args.Substring(0, end)), args.Substring(end).Trim());
        }

        static string Unquote(string s) => s.Length > 1 && s.StartsWith("\"") && s.EndsWith("\"") ? s.Substring(1, s.Length - 2) : s;

        // A number of the screen, else the first usable thing with that x:Name, else with that exact text.
        static object Find(string x)
        {
            Screen.Show();
            var targets = Screen.Targets;
            var target = int.TryParse(x, out var n) ? (n >= 1 && n <= targets.Count ? targets[n - 1] : null)
                : targets.FirstOrDefault(t => t.Name == x) ?? targets.FirstOrDefault(t => t.Text == x);
            return target?.Item ?? throw new Refused("nothing to use on the screen is " + x);
        }

        static void Tap(object item)
        {
            switch (item)
            {
                case Option option: option.Dialog.Click(option.Which); break;
                case Answer answer: answer.Request.Answer(answer.Allow); break;
                case Tab tab: tab.Owner.CurrentPage = tab.Page; break;
                case Up up: up.Navigation.PopAsync(); break;
                case ToolbarItem toolbar: ((IMenuItemController)toolbar).Activate(); break;
                case Row row: row.List.NotifyRowTapped(row.Index, row.Cell); break;
                case VisualElement element when !element.IsEnabled: throw new Refused("disabled");
                case VisualElement element when Screen.NativeViews(element).Any(v => v.PerformClick()): break;
                case IButtonController button: button.SendClicked(); break;
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer gesture: gesture.SendTapped(view); break;
                default: throw new Refused("cannot tap that");
            }
        }

        static void Hold(object item)
        {
            if (!(item is VisualElement element && Screen.NativeViews(element).Reverse().Any(v => v.PerformLongClick())))
                throw new Refused("nothing happens on a long press there");
        }

        /// <summary>
        /// Unlike a real keyboard, this puts the whole text in at once, with no key presses in
        /// between, and it does not check IsEnabled first, so it also writes into a disabled field.
        /// </summary>
        static void Type(object item, string text)
        {
            if (item is EditText field)
                field.Text = text;
            else if (item is InputView input)
                input.Text = text;
            else
                throw new Refused("cannot type there");
        }

        static void Set(object item, string value)
        {
            var time = TimeSpan.TryParseExact(value, @"hh\:mm", CultureInfo.InvariantCulture, out var t) ? t : (TimeSpan?)null;
            var date = DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : (DateTime?)null;
            var number = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : (double?)null;
            if (item is TimePicker timePicker && time != null)
            {
                var count = Dialog.Showing.Count;
                if (Screen.NativeViews(timePicker).Any(n => n.PerformClick()) && Dialog.Showing.Count > count && Dialog.Showing[^1] is TimePickerDialog opened)
                    item = opened;
                else
                    timePicker.Time = time.Value;
            }
            switch (item)
            {
                case TimePicker _: break;
                case TimePickerDialog dialog when time != null:
                    dialog.UpdateTime(time.Value.Hours, time.Value.Minutes);
                    dialog.Click(-1);
                    break;
                case DatePickerDialog dialog when date != null:
                    dialog.UpdateDate(date.Value.Year, date.Value.Month - 1, date.Value.Day);
                    dialog.Click(-1);
                    break;
                case DatePicker picker when date != null: picker.Date = date.Value; break;
                case Switch toggle when value == "on" || value == "off": toggle.IsToggled = value == "on"; break;
                case Slider slider when number != null: slider.Value = number.Value; break;
                case Stepper stepper when number != null: stepper.Value = number.Value; break;
                case Picker picker when picker.Items.IndexOf(value) >= 0: picker.SelectedIndex = picker.Items.IndexOf(value); break;
                case Picker picker when int.TryParse(value, out var i) && i >= 0 && i < picker.Items.Count: picker.SelectedIndex = i; break;
                default: throw new Refused("cannot set that to " + value);
            }
        }

        static void Touch(object item, string at)
        {
            var xy = at.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x) || !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
                throw new Refused("touch takes X x y");
            var view = item is VisualElement element ? Screen.NativeViews(element).FirstOrDefault() : null;
            var now = Environment.TickCount64;
            if (view == null || !view.DispatchTouchEvent(MotionEvent.Obtain(now, now, MotionEventActions.Down, x, y, 0)))
                throw new Refused("nothing there takes a touch");
            // The press and the release share one timestamp and one point, so no movement and no
            // held time come between them, unlike a real touch.
            view.DispatchTouchEvent(MotionEvent.Obtain(now, now, MotionEventActions.Up, x, y, 0));
        }

        static void Scan(string code)
        {
            var camera = Find<ZXingScannerView>((Screen.Pages.LastOrDefault() as ContentPage)?.Content);
            if (camera == null)
                throw new Refused("no camera on the screen");
            camera.See(code);
        }

        static T Find<T>(Element element) where T : VisualElement => element is VisualElement visual && !visual.IsVisible ? null
            : element as T ?? ((IElementController)element)?.LogicalChildren.Select(Find<T>).FirstOrDefault(c => c != null);

        static void Back()
        {
            if (PermissionRequest.Pending.Count > 0)
                PermissionRequest.Pending[0].Answer(false);
            else if (Dialog.Showing.Count > 0)
                Dialog.Showing[^1].OnBackPressed();
            else
                Activity.Top?.OnBackPressed();
        }
    }
}
