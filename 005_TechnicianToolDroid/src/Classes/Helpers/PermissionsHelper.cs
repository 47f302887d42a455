/*
 * Checks for and requests fine-location access. When Android advises showing a rationale, a dialog
 * comes first and its Allow button starts the system request. Otherwise the request is made at
 * once. The answer reaches the activity under request code 1002.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using System;
using TechnicianTool.Core;

namespace TechnicianTool.Droid.Classes.Helpers
{
    public static class PermissionsHelper
    {
        /// <summary>
        /// This request code goes with every request, so the activity's permission-result handler
        /// can match the reply.
        /// </summary>
        private const int RequestCoarseLocationId = 1002;

        public static bool HasCoarseLocationPermission(Context context)
        {
            return ContextCompat.CheckSelfPermission(context, Manifest.Permission.AccessFineLocation) == Permission.Granted;
        }

        public static void RequestCoarseLocationPermission(Activity activity, Context context, Action denyAction = null)
        {
            // True when the user denied the permission before without choosing not to be asked
            // again.
            if (ActivityCompat.ShouldShowRequestPermissionRationale(activity, Manifest.Permission.AccessFineLocation))
            {
                var alert = new AlertDialog.Builder(context);
                alert.SetTitle(LanguageResolver.Permissions);
                alert.SetMessage(LanguageResolver.NeedLocationServiceAccessText);
                // With no deny action, only the Allow button is shown.
                if (denyAction != null)
                {
                    alert.SetNegativeButton(LanguageResolver.DenyText, (senderAlert, args) =>
                    {
                        denyAction();
                    });
                }
                alert.SetPositiveButton(LanguageResolver.AllowText, (senderAlert, args) =>
                {
                    ActivityCompat.RequestPermissions(activity, new string[] { Manifest.Permission.AccessFineLocation }, RequestCoarseLocationId);
                });
                var dialog = alert.Create();
                dialog.Show();
            }
            else
            {
                ActivityCompat.RequestPermissions(activity, new string[] { Manifest.Permission.AccessFineLocation }, RequestCoarseLocationId);
            }
        }
    }
}
