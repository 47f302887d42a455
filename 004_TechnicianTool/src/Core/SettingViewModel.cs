using System;
using System.Linq.Expressions;
using MvvmCross.Core.ViewModels;

namespace TechnicianTool.Core
{
    /// <summary>
    /// Setting view model.
    /// </summary>
    public class SettingViewModel : MvxViewModel
    {
        #region Private Properties
        private Enum _settingEnum;
        private string _settingValue;
        private bool _ischecked;
         #endregion

        #region Public Functions
        
        /// <summary>
        /// Gets or sets the enum value of the setting and raises the property changed event.
        /// </summary>
        /// <value>The setting enum.</value>
        public Enum SettingEnum
        {
            get => _settingEnum;
            set
            {
                _settingEnum = value;
                RaisePropertyChanged(() => SettingEnum);
            }
        }
        /// <summary>
        /// Gets or sets the display value of the setting and raises the property changed event.
        /// </summary>
        /// <value>The value of the setting.</value>
        public string SettingValue
        {
            get => _settingValue;
            set
            {
                _settingValue = value;
                RaisePropertyChanged(() => SettingValue);
            }
        }
        
        /// <summary>
        /// Property containing the check state of the option
        /// </summary>
        /// <value><c>true</c> if this option is checked; otherwise, <c>false</c>.</value>
        public bool IsChecked
        {
            get => _ischecked;
            set
            {
                // Setting the same value again raises no change notification.
                if (_ischecked == value) return;
                _ischecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }
        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // The hash uses SettingValue, the same field Equals compares, so equal items hash
            // alike; a null value hashes to -1.
            return this.SettingValue?.GetHashCode() ?? -1;
        }
        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
        /// <returns><c>true</c> if the specified <see cref="T:System.Object"/> is equal to the current
        /// <see cref="T:System.Object"/>; otherwise, <c>false</c>.</returns>
        public override bool Equals(Object obj)
        {
            // Two options are equal when their display text matches, whatever their SettingEnum;
            // null equals any option whose SettingValue is null.
            return this.SettingValue == (obj as SettingViewModel)?.SettingValue;
        }
        
        /// <summary>
        /// Converts the SettingValue into a readable string form. Displays the SettingValue as a String.
        /// </summary>
        /// <returns>SettingValue Property</returns>
        public override string ToString()
        {
            return this.SettingValue;
        }
        #endregion
    }
}
