/*
 * Launcher activity, shown with the splash theme, that starts MainActivity each time it resumes.
 * NoHistory keeps it off the back stack, so navigating away finishes it. The start call runs on a
 * task started from OnResume.
 */
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Util;
using Android.Content;
using Android.Content.PM;

namespace Priravex.Droid
{
    [Activity(Label = "Priravex", Icon = "@drawable/icon", Theme = "@style/SplashTheme", MainLauncher = true, NoHistory = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SplashActivity : AppCompatActivity
    {
        /// <summary>
        /// Log tag, which evaluates to "X:SplashActivity".
        /// </summary>
        static readonly string TAG = "X:" + typeof(SplashActivity).Name;

        public override void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            base.OnCreate(savedInstanceState, persistentState);

            Log.Debug(TAG, "SplashActivity.OnCreate");
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Task.Start queues the work on the default scheduler, so StartActivity runs off the
            // UI thread.
            Task startupWork = new Task(() => { SimulateStartup(); });
            startupWork.Start();
        }

        void SimulateStartup()
        {
            // The intent is built from the application context rather than from this activity.
            StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity)));
        }
    }
}
