// Stand-in for Acr.Support.Android: tracks the activity on top through the application's lifecycle callbacks.
using Android.App;

namespace Acr.Support.Android
{
    /// <summary>
    /// Holds the last resumed activity, cleared when that same activity is destroyed.
    /// </summary>
    public class ActivityLifecycleCallbacks : Java.Lang.Object, Application.IActivityLifecycleCallbacks
    {
        public static Activity CurrentTopActivity { get; private set; }

        public static void Register(Application app) => app.RegisterActivityLifecycleCallbacks(new ActivityLifecycleCallbacks());

        public void OnActivityResumed(Activity activity) => CurrentTopActivity = activity;

        public void OnActivityDestroyed(Activity activity)
        {
            if (CurrentTopActivity == activity)
                CurrentTopActivity = null;
        }
    }
}
