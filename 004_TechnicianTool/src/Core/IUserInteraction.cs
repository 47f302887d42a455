using System;
using TechnicianTool.Common;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Dialogs and toasts shown by the platform. The dialogs do not block: the actions run when
    /// the user answers.
    /// </summary>
    public interface IUserInteraction
    {
        void Alert(string message, Action done = null, string headerText = null, string okText = "OK");

        /// <summary>
        /// okClicked runs only when the user confirms. onDismissed runs when the dialog closes,
        /// whichever way.
        /// </summary>
        void Confirm(string message, Action okClicked, string headerText = null, string okText = "OK", string cancelText = "Cancel", Action onDismissed = null);

        /// <summary>
        /// answer receives true for the ok button and false for the cancel button.
        /// </summary>
        void Confirm(string message, Action<bool> answer, string headerText = null, string okText = "OK", string cancelText = "Cancel", Action onDismissed = null);

        /// <summary>
        /// duration is in milliseconds.
        /// </summary>
        void ToastAlert(string message, ToastGravity gravity = ToastGravity.Bottom, int duration = 2000);

        void ToastErrorAlert(string message, ToastGravity gravity = ToastGravity.Bottom, int duration = 2000);

        /// <summary>
        /// Closes every dialog still showing.
        /// </summary>
        void DismissAlerts();
    }
}
