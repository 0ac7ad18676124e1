/*
 * Answers IPermissions for the main activity. Status and rationale checks are read at once and
 * wrapped in completed tasks. A request keeps the asked permissions and a pending
 * TaskCompletionSource, sends their mapped manifest names to ActivityCompat, and ends only when
 * the activity forwards Android's answer to OnRequestPermissionsResult. That call turns the
 * granted names back into one status per asked permission.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Priravex.Permissions;
using Priravex.Permissions.Abstractions;

namespace Priravex.Droid.Permissions
{
    /// <summary>
    /// Android runtime permissions asked of the main activity. Location stands for the coarse and
    /// fine location permissions; a permission without Android permissions reads as Unknown.
    /// </summary>
    public class PermissionsImplementation : IPermissions
    {
        /// <summary>
        /// This code is how OnRequestPermissionsResult recognises its own answer, so it must differ
        /// from any other request code the activity uses.
        /// </summary>
        private const int PermissionCode = 25;
        private Permission[] m_requested;
        private TaskCompletionSource<Dictionary<Permission, PermissionStatus>> m_request;

        private static string[] GetManifestNames(Permission permission)
        {
            return permission == Permission.Location ? new[] { Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation } : new string[0];
        }

        private static PermissionStatus GetStatus(Permission permission, Func<string, bool> isGranted)
        {
            var names = GetManifestNames(permission);
            if (names.Length == 0)
            {
                return PermissionStatus.Unknown;
            }
            // Every mapped name must be granted. For example, Location with coarse granted and
            // fine refused gives Denied.
            return names.All(isGranted) ? PermissionStatus.Granted : PermissionStatus.Denied;
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            // True if any mapped name would show a rationale; a permission with no names gives
            // false, since Any over an empty array is false.
            return Task.FromResult(GetManifestNames(permission).Any(name => ActivityCompat.ShouldShowRequestPermissionRationale(MainActivity.Activity, name)));
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(GetStatus(permission, name => ContextCompat.CheckSelfPermission(MainActivity.Activity, name) == Android.Content.PM.Permission.Granted));
        }

        /// <summary>
        /// Completes when the activity hands the answer to OnRequestPermissionsResult.
        /// </summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            m_requested = permissions;
            m_request = new TaskCompletionSource<Dictionary<Permission, PermissionStatus>>();
            // SelectMany flattens the names, so one Location entry sends both location
            // permissions.
            ActivityCompat.RequestPermissions(MainActivity.Activity, permissions.SelectMany(GetManifestNames).ToArray(), PermissionCode);
            return m_request.Task;
        }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            // Answers to other requests, such as the scanner's camera request, are not ours.
            if (requestCode != PermissionCode || m_request == null)
            {
                return;
            }
            // Android's answer pairs names and results by position, so each name is kept when the
            // result at its own index is Granted.
            var granted = permissions.Where((name, i) => grantResults[i] == Android.Content.PM.Permission.Granted).ToList();
            var request = m_request;
            // Cleared before SetResult, because continuations may run synchronously inside
            // SetResult; a continuation that starts a new request would otherwise have its pending
            // task wiped out.
            m_request = null;
            // Distinct keeps ToDictionary from throwing when the same permission was asked twice.
            // A permission with no manifest names still gets an entry, reading Unknown.
            request.SetResult(m_requested.Distinct().ToDictionary(p => p, p => GetStatus(p, granted.Contains)));
        }

        public bool OpenAppSettings()
        {
            // Returns true as soon as the intent is handed over, whether or not a settings screen
            // opens.
            MainActivity.Activity.StartActivity(new Intent("android.settings.APPLICATION_DETAILS_SETTINGS"));
            return true;
        }
    }
}
