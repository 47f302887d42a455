/*
 * Shows alerts, confirmations and toasts on the activity in front. All three dialog methods pass
 * into Show, which builds an AlertDialog on that activity's UI thread and keeps it in _dialogs
 * until it closes, so that DismissAlerts can close every open dialog. Toasts get a gravity and
 * only a short or long length from the requested duration; ToastAlert and ToastErrorAlert look the
 * same.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform;
using TechnicianTool.Common;
using TechnicianTool.Core;

namespace TechnicianTool.Droid.Classes.Services
{
    /// <summary>
    /// Dialogs (AlertDialog) and toasts over the activity in front, shown on the UI thread.
    /// </summary>
    public class UserInteraction : IUserInteraction
    {
        /// <summary>
        /// Dialogs now on screen: added just before Show and removed by their DismissEvent, both on
        /// the UI thread.
        /// </summary>
        private readonly List<AlertDialog> _dialogs = new List<AlertDialog>();

        /// <summary>
        /// Resolved on each call, so a dialog goes to whichever activity is in front at that
        /// moment.
        /// </summary>
        private static Activity TopActivity => Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        public void Alert(string message, Action done = null, string headerText = null, string okText = "OK")
        {
            Show(message, headerText, okText, done, null, null, null);
        }

        public void Confirm(string message, Action okClicked, string headerText = null, string okText = "OK", string cancelText = "Cancel", Action onDismissed = null)
        {
            Show(message, headerText, okText, okClicked, cancelText, null, onDismissed);
        }

        /// <summary>
        /// OK answers true and Cancel answers false; closing the dialog any other way runs only
        /// onDismissed.
        /// </summary>
        public void Confirm(string message, Action<bool> answer, string headerText = null, string okText = "OK", string cancelText = "Cancel", Action onDismissed = null)
        {
            Show(message, headerText, okText, () => answer?.Invoke(true), cancelText, () => answer?.Invoke(false), onDismissed);
        }

        public void ToastAlert(string message, ToastGravity gravity = ToastGravity.Bottom, int duration = 2000)
        {
            ShowToast(message, gravity, duration);
        }

        public void ToastErrorAlert(string message, ToastGravity gravity = ToastGravity.Bottom, int duration = 2000)
        {
            ShowToast(message, gravity, duration);
        }

        public void DismissAlerts()
        {
            // Posted to the main thread so that _dialogs is only read on the thread that changes
            // it.
            Application.SynchronizationContext.Post(_ =>
            {
                // Iterates over a copy, since each dismissed dialog removes itself from _dialogs
                // in its DismissEvent.
                foreach (var dialog in _dialogs.ToArray())
                    dialog.Dismiss();
            }, null);
        }

        /// <summary>
        /// okText and cancelText name the buttons (none for a null text); onDismissed runs however the dialog closes.
        /// </summary>
        private void Show(string message, string headerText, string okText, Action ok, string cancelText, Action cancel, Action onDismissed)
        {
            var activity = TopActivity;
            // The activity is captured first, so the dialog is built on that activity even if
            // another one comes to the front before the UI thread runs this.
            activity.RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(activity).SetMessage(message);
                if (headerText != null)
                    builder.SetTitle(headerText);
                if (okText != null)
                    builder.SetPositiveButton(okText, (s, e) => ok?.Invoke());
                if (cancelText != null)
                    builder.SetNegativeButton(cancelText, (s, e) => cancel?.Invoke());

                var dialog = builder.Create();
                // Hooked before Show, so the dialog leaves the list and onDismissed runs whether
                // it is closed by a button, the back key or DismissAlerts.
                dialog.DismissEvent += (s, e) => { _dialogs.Remove(dialog); onDismissed?.Invoke(); };
                _dialogs.Add(dialog);
                dialog.Show();
            });
        }

        private static void ShowToast(string message, ToastGravity gravity, int duration)
        {
            var activity = TopActivity;
            activity.RunOnUiThread(() =>
            {
                // The duration only picks between the two lengths: the default 2000 gives Short
                // and 2001 or more gives Long.
                var toast = Toast.MakeText(activity, message, duration > 2000 ? ToastLength.Long : ToastLength.Short);
                // Top and Center are mapped directly; any other value falls back to Bottom, with
                // no offset.
                toast.SetGravity(gravity == ToastGravity.Top ? GravityFlags.Top : gravity == ToastGravity.Center ? GravityFlags.Center : GravityFlags.Bottom, 0, 0);
                toast.Show();
            });
        }
    }
}
