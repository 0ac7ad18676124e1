// Stand-in for the Android support libraries: AppCompat activity and dialog, runtime permissions, DrawerLayout.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Activity { }

    public class DialogFragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; private set; }
        public Dialog Dialog { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        internal void Show(FragmentActivity activity)
        {
            Activity = activity;
            Dialog = OnCreateDialog(null);
            Dialog.Show();
        }

        public virtual void Dismiss() => Dialog?.Dismiss();
    }

    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => Looper.MainLooper.Post(() =>
        {
            var request = new PermissionRequest(activity, permissions, requestCode);
            if (permissions.All(PermissionRequest.IsGranted))
                request.Answer(true);
            else
                PermissionRequest.Pending.Add(request);
        });

        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission)
        {
            lock (PermissionRequest.Denied)
                return PermissionRequest.Denied.Contains(permission);
        }
    }

    // A runtime permission request waiting on the screen (main thread only): the host shows Pending[0] and answers it.
    public sealed class PermissionRequest
    {
        public static readonly List<PermissionRequest> Pending = new List<PermissionRequest>();
        internal static readonly HashSet<string> Granted = new HashSet<string>(), Denied = new HashSet<string>();

        internal PermissionRequest(Activity activity, string[] permissions, int requestCode)
        {
            Activity = activity;
            Permissions = permissions;
            RequestCode = requestCode;
        }

        public Activity Activity { get; }
        public string[] Permissions { get; }
        public int RequestCode { get; }

        internal static bool IsGranted(string permission)
        {
            lock (Denied)
                return Granted.Contains(permission);
        }

        public void Answer(bool allow)
        {
            Pending.Remove(this);
            lock (Denied)
                foreach (var p in Permissions)
                {
                    (allow ? Granted : Denied).Add(p);
                    (allow ? Denied : Granted).Remove(p);
                }
            var results = Permissions.Select(p => allow ? Permission.Granted : Permission.Denied).ToArray();
            Looper.MainLooper.Post(() => Activity.OnRequestPermissionsResult(RequestCode, Permissions, results));
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        /// <summary>
        /// A permission counts as granted here only after a request for it is answered yes, so
        /// install-time permissions are denied at first, unlike Android, which grants those at
        /// install.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission) =>
            PermissionRequest.IsGranted(permission) ? Permission.Granted : Permission.Denied;
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : Android.Views.ViewGroup
    {
        public DrawerLayout(Context context) : base(context) { }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : FragmentActivity { }

    public class AlertDialog : Android.App.AlertDialog
    {
        protected AlertDialog(Context context) : base(context) { }

        public new class Builder : DialogBuilder<Builder>
        {
            /// <summary>
            /// The theme is ignored here, while Android applies it to the dialog.
            /// </summary>
            public Builder(Context context, int themeResId = 0) : base(new AlertDialog(context)) { }

            public AlertDialog Create() => (AlertDialog)Dialog;
        }
    }
}
