// Stand-in for Android.App, Android.Content and the Android resource ids: activities, services, dialogs, intents, resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class Resource
    {
        public static class Layout
        {
            public const int SelectDialogItem = 17367057;
        }

        public static class Id
        {
            public const int Text1 = 16908308;
        }
    }

    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        static readonly Dictionary<IServiceConnection, Service> connections = new Dictionary<IServiceConnection, Service>();

        public Resources Resources => Resources.Instance;

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        // An intent naming an activity starts it on the main loop; an implicit one finds no activity here.
        public void StartActivity(Intent intent)
        {
            if (intent.Type != null)
                Looper.MainLooper.Post(() => Activity.Launch(intent));
        }

        /// <summary>
        /// The flags are ignored here, so a missing service is always created, whereas Android
        /// creates one on bind only when AutoCreate is set.
        /// </summary>
        public bool BindService(Intent service, IServiceConnection conn, Bind flags)
        {
            Looper.MainLooper.Post(() =>
            {
                if (!services.TryGetValue(service.Type, out var s))
                {
                    services[service.Type] = s = (Service)Activator.CreateInstance(service.Type);
                    s.OnCreate();
                }
                connections[conn] = s;
                conn.OnServiceConnected(new ComponentName(this, service.Type), s.OnBind(service));
            });
            return true;
        }

        /// <summary>
        /// Unlike Android, this stub calls no unbind hook before OnDestroy. It also quietly ignores
        /// a connection it does not hold, where Android throws IllegalArgumentException.
        /// </summary>
        public void UnbindService(IServiceConnection conn)
        {
            if (connections.Remove(conn, out var s) && !connections.ContainsValue(s))
            {
                services.Remove(s.GetType());
                s.OnDestroy();
            }
        }
    }

    public class Intent : Java.Lang.Object
    {
        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context packageContext, Type type)
        {
            Type = type;
        }

        public string Action { get; }

        internal Type Type { get; }
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context pkg, Type cls)
        {
            ClassName = cls.FullName;
        }

        public string ClassName { get; }
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    [Flags]
    public enum Bind
    {
        AutoCreate = 1
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class DialogKeyEventArgs : EventArgs
    {
        public DialogKeyEventArgs(Keycode keyCode)
        {
            KeyCode = keyCode;
        }

        public Keycode KeyCode { get; }
        public bool Handled { get; set; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }
}

namespace Android.Content.Res
{
    // Drawables are the PNG files of Resources/drawable beside the program, found by name.
    public sealed class Resources : Java.Lang.Object
    {
        const int FirstDrawable = 0x7f020000;
        internal static readonly Resources Instance = new Resources();
        static readonly string folder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "drawable");
        readonly List<string> drawables = new List<string>();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>
        /// Ids here are handed out in the order names are first looked up: the first name gets
        /// FirstDrawable, the next FirstDrawable plus one. So a name can get another id in another
        /// run, whereas Android fixes ids at build time. Only drawables with a PNG file resolve,
        /// and defPackage is ignored.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (defType != "drawable" || !File.Exists(System.IO.Path.Combine(folder, name + ".png")))
                return 0;
            lock (drawables)
            {
                if (!drawables.Contains(name))
                    drawables.Add(name);
                return FirstDrawable + drawables.IndexOf(name);
            }
        }

        public Drawable GetDrawable(int id)
        {
            string name;
            lock (drawables)
                name = id >= FirstDrawable && id - FirstDrawable < drawables.Count ? drawables[id - FirstDrawable] : throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return new BitmapDrawable(Bitmap.Decode(File.ReadAllBytes(System.IO.Path.Combine(folder, name + ".png"))));
        }

        public class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    public class Application : Context
    {
        readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public static Context Context { get; } = new Application();

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => callbacks.Add(callback);

        internal void Resumed(Activity activity) => callbacks.ForEach(c => c.OnActivityResumed(activity));

        internal void Destroyed(Activity activity) => callbacks.ForEach(c => c.OnActivityDestroyed(activity));

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityResumed(Activity activity);
            void OnActivityDestroyed(Activity activity);
        }
    }

    // Activities run on the main loop; Stack holds the running ones, the top last (main thread only).
    public class Activity : Context
    {
        static readonly List<Activity> stack = new List<Activity>();

        public static IReadOnlyList<Activity> Stack => stack;

        public static Activity Top => stack.Count > 0 ? stack[stack.Count - 1] : null;

        public Application Application => (Application)Application.Context;

        public Window Window { get; } = new Window();

        /// <summary>
        /// Setting this only stores the value here; Android would change the activity's
        /// orientation.
        /// </summary>
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        internal static void Launch(Intent intent)
        {
            var previous = Top;
            previous?.OnPause();
            var activity = (Activity)Activator.CreateInstance(intent.Type);
            stack.Add(activity);
            activity.OnCreate(null);
            activity.OnStart();
            activity.OnResume();
            previous?.OnStop();
            if (previous?.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                previous.Close();
        }

        void Close()
        {
            if (!stack.Contains(this))
                return;
            var top = this == Top;
            if (top)
                OnPause();
            stack.Remove(this);
            if (top)
            {
                Top?.OnStart();
                Top?.OnResume();
                OnStop();
            }
            OnDestroy();
        }

        public void Finish() => Looper.MainLooper.Post(Close);

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState) => OnCreate(savedInstanceState);

        protected virtual void OnStart() { }

        protected virtual void OnResume() => Application.Resumed(this);

        protected virtual void OnPause() { }

        protected virtual void OnStop() { }

        protected virtual void OnDestroy() => Application.Destroyed(this);

        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
    }

    public abstract class Service : Context
    {
        public abstract IBinder OnBind(Intent intent);

        public virtual void OnCreate() { }

        public virtual void OnDestroy() { }
    }

    // A shown dialog is in Showing (main thread only) until it is dismissed.
    public class Dialog : Java.Lang.Object
    {
        public static readonly List<Dialog> Showing = new List<Dialog>();
        bool cancelable = true;

        public Dialog(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public Window Window { get; } = new Window();
        public bool CanceledOnTouchOutside { get; private set; } = true;

        public event EventHandler<DialogKeyEventArgs> KeyPress;
        public event EventHandler CancelEvent;
        public event EventHandler DismissEvent;

        public void SetCancelable(bool flag) => cancelable = flag;

        public void SetCanceledOnTouchOutside(bool cancel) => CanceledOnTouchOutside = cancel;

        public virtual void Show()
        {
            if (!Showing.Contains(this))
                Showing.Add(this);
        }

        public virtual void Dismiss()
        {
            if (Showing.Remove(this))
                DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Cancel()
        {
            if (Showing.Contains(this))
                CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        public virtual void OnBackPressed()
        {
            var e = new DialogKeyEventArgs(Keycode.Back);
            KeyPress?.Invoke(this, e);
            if (!e.Handled && cancelable)
                Cancel();
        }
    }

    // Items are chosen by position, buttons by which: -1 positive, -2 negative, -3 neutral.
    public class AlertDialog : Dialog
    {
        internal readonly Dictionary<int, EventHandler<DialogClickEventArgs>> Clicks = new Dictionary<int, EventHandler<DialogClickEventArgs>>();
        internal EventHandler<DialogClickEventArgs> ItemClick;

        protected AlertDialog(Context context) : base(context) { }

        public string Title { get; internal set; }
        public string Message { get; private set; }
        public View View { get; internal set; }
        public string[] Items { get; internal set; }
        public IListAdapter Adapter { get; internal set; }
        public Dictionary<int, string> Buttons { get; } = new Dictionary<int, string>();

        public void SetMessage(string message) => Message = message;

        public void Click(int which)
        {
            (which >= 0 ? ItemClick : Clicks.GetValueOrDefault(which))?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        public class Builder : DialogBuilder<Builder>
        {
            /// <summary>
            /// The theme id is ignored here, whereas Android applies that theme to the dialog.
            /// </summary>
            public Builder(Context context, int themeResId = 0) : base(new AlertDialog(context)) { }

            /// <summary>
            /// Create returns the one dialog this builder wraps on every call, whereas Android
            /// builds a new dialog each time.
            /// </summary>
            public AlertDialog Create() => Dialog;
        }
    }

    public abstract class DialogBuilder<TBuilder> : Java.Lang.Object where TBuilder : DialogBuilder<TBuilder>
    {
        protected DialogBuilder(AlertDialog dialog)
        {
            Dialog = dialog;
        }

        protected AlertDialog Dialog { get; }

        TBuilder Set(Action set)
        {
            set();
            return (TBuilder)this;
        }

        public TBuilder SetTitle(string title) => Set(() => Dialog.Title = title);

        public TBuilder SetMessage(string message) => Set(() => Dialog.SetMessage(message));

        public TBuilder SetView(View view) => Set(() => Dialog.View = view);

        public TBuilder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) => Set(() => (Dialog.Items, Dialog.ItemClick) = (items, handler));

        public TBuilder SetAdapter(IListAdapter adapter, EventHandler<DialogClickEventArgs> handler) => Set(() => (Dialog.Adapter, Dialog.ItemClick) = (adapter, handler));

        public TBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(-1, text, handler);

        public TBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(-2, text, handler);

        public TBuilder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(-3, text, handler);

        TBuilder SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler) => Set(() => (Dialog.Buttons[which], Dialog.Clicks[which]) = (text, handler));
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
    }

    public class TimePickerDialog : AlertDialog
    {
        /// <summary>
        /// is24HourView is ignored here; Android uses it to choose between a 24-hour and a 12-hour
        /// clock.
        /// </summary>
        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            UpdateTime(hourOfDay, minute);
            Buttons[-1] = "OK";
            Clicks[-1] = (s, e) => callBack?.Invoke(this, new TimeSetEventArgs(Hour, Minute));
        }

        public int Hour { get; private set; }
        public int Minute { get; private set; }

        public void UpdateTime(int hourOfDay, int minuteOfHour) => (Hour, Minute) = (hourOfDay, minuteOfHour);

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute)
            {
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            public int HourOfDay { get; }
            public int Minute { get; }
        }
    }

    // Months count from 0, as on Android.
    public class DatePickerDialog : AlertDialog
    {
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            UpdateDate(year, monthOfYear, dayOfMonth);
            Buttons[-1] = "OK";
            Clicks[-1] = (s, e) => callBack?.Invoke(this, new DateSetEventArgs(Year, Month, Day));
        }

        public int Year { get; private set; }
        public int Month { get; private set; }
        public int Day { get; private set; }

        public void UpdateDate(int year, int month, int dayOfMonth) => (Year, Month, Day) = (year, month, dayOfMonth);

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth) => Date = new DateTime(year, monthOfYear + 1, dayOfMonth);

            public DateTime Date { get; }
        }
    }
}
