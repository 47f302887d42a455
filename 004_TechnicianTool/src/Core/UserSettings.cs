/*
 * Exposes the user's stored credentials and preferences as properties, and most of them read and
 * write one key in the ISettings store resolved through MvvmCross. Each stored getter passes its
 * key's default constant as the fallback. A fresh store therefore yields empty strings, "Unknown"
 * for the formatting types, "None" for UserType, true for the first Salesforce login and false for
 * AutoLogin. Setters write through on every assignment, and only the store object itself is
 * cached. RememberMe is the one property held in memory instead of the store.
 */
namespace TechnicianTool.Core
{
    public class UserSettings : IUserSettings
    {
        /// <summary>
        /// Each *Key constant names a stored entry, and the matching *Default is the fallback its
        /// getter passes when reading.
        /// </summary>
        public const string UsernameKey = "Username";

        public const string UsernameDefault = "";

        public const string OldUsernameKey = "OldUsername";

        public const string OldUsernameDefault = "";

        public const string PasswordKey = "Password";

        public const string PasswordDefault = "";
        public const string Permissions = "MobilePermissions";
        public const string PermissionsDefault = "";
        public const string Profile = "UserProfile";
        public const string ProfileDefault = "";

        public const string MeasurementTypeKey = "MeasurementType";

        public const string MeasurementTypeDefault = "Unknown";

        public const string ConsumptionTypeKey = "ConsumptionType";

        public const string ConsumptionTypeDefault = "Unknown";

        public const string DateSeparatorTypeKey = "DateSeparatorType";

        public const string DateSeparatorTypeDefault = "Unknown";

        public const string DateFormatTypeKey = "DateFormatType";

        public const string DateFormatTypeDefault = "Unknown";

        public const string TimeFormatTypeKey = "TimeFormatType";

        public const string TimeFormatTypeDefault = "Unknown";

        public const string ServerKey = "Server";

        public const string ServerDefault = "";

        public const string IsFirstSalesforceLoginKey = "FirstSalesforceLogin";

        /// <summary>
        /// True, so IsSalesforceFirstTimeLogin reads true until false is written under
        /// "FirstSalesforceLogin".
        /// </summary>
        public const bool IsFirstSalesforceLoginDefault = true;

        public const string IsSalesForceLoginKey = "SalesForce";

        public const bool IsSalesForceLoginDefault = false;

        public const string IsPriraTorLoginKey = "Prirator";

        public const bool IsPriraTorLoginDefault = false;

        public const string UserTypeKey = "UserType";

        public const string UserTypeDefault = "None";

        public const string ServerNameKey = "ServerName";
        public const string ServerNameDefault = "";

        public const string AutoLoginKey = "AutoLogin";
        public const bool AutoLoginDefault = false;

        /// <summary>
        /// Holds the resolved store. It stays null until AppSettings is first read.
        /// </summary>
        private ISettings _settings;

        /// <summary>
        /// Writes empty strings through the Username and Password setters, so both entries stay in
        /// the store as "", which matches their defaults. Server, AutoLogin and the other settings
        /// are left unchanged.
        /// </summary>
        public void Clear()
        {
            Username = "";
            Password = "";
        }

        /// <summary>
        /// Resolves the ISettings singleton from MvvmCross on first access and reuses it after
        /// that. Every stored property goes through here, so ISettings must be registered with
        /// MvvmCross before any setting is read or written.
        /// </summary>
        public ISettings AppSettings
        {
            get { return _settings ?? (_settings = MvvmCross.Platform.Mvx.GetSingleton<ISettings>()); }
        }

        /// <summary>
        /// Both accessors go to the store on every call, so a value written through another
        /// instance sharing the store is seen at once.
        /// </summary>
        public string Username
        {
            get
            {
                return AppSettings.GetValueOrDefault(UsernameKey, UsernameDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(UsernameKey, value);
            }
        }

        public string OldUsername
        {
            get
            {
                // Falls back to UsernameDefault rather than OldUsernameDefault. Both are empty
                // strings, so a missing entry still reads as "".
                return AppSettings.GetValueOrDefault(OldUsernameKey, UsernameDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(OldUsernameKey, value);
            }
        }

        public string Password
        {
            get
            {
                return AppSettings.GetValueOrDefault(PasswordKey, PasswordDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(PasswordKey, value);
            }
        }

        /// <summary>
        /// Reads "Unknown" when nothing is stored. ConsumptionType, DateSeparatorType,
        /// DateFormatType and TimeFormatType below behave the same way with their own keys.
        /// </summary>
        public string MeasurementType
        {
            get
            {
                return AppSettings.GetValueOrDefault(MeasurementTypeKey, MeasurementTypeDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(MeasurementTypeKey, value);
            }
        }

        public string ConsumptionType
        {
            get
            {
                return AppSettings.GetValueOrDefault(ConsumptionTypeKey, ConsumptionTypeDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(ConsumptionTypeKey, value);
            }
        }

        public string DateSeparatorType
        {
            get
            {
                return AppSettings.GetValueOrDefault(DateSeparatorTypeKey, DateSeparatorTypeDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(DateSeparatorTypeKey, value);
            }
        }
        public string DateFormatType
        {
            get
            {
                return AppSettings.GetValueOrDefault(DateFormatTypeKey, DateFormatTypeDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(DateFormatTypeKey, value);
            }
        }

        public string TimeFormatType
        {
            get
            {
                return AppSettings.GetValueOrDefault(TimeFormatTypeKey, TimeFormatTypeDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(TimeFormatTypeKey, value);
            }
        }
        /// <summary>
        /// Stored under its own key, separate from ServerName, so setting one leaves the other
        /// unchanged.
        /// </summary>
        public string Server
        {
            get
            {
                return AppSettings.GetValueOrDefault(ServerKey, ServerDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(ServerKey, value);
            }
        }

        public bool IsSalesforceFirstTimeLogin
        {
            get
            {
                return AppSettings.GetValueOrDefault(IsFirstSalesforceLoginKey, IsFirstSalesforceLoginDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(IsFirstSalesforceLoginKey, value);
            }
        }


        /// <summary>
        /// Falls back to the string "None" rather than an empty string.
        /// </summary>
        public string UserType
        {
            get
            {
                return AppSettings.GetValueOrDefault(UserTypeKey, UserTypeDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(UserTypeKey, value);
            }
        }

        public string ServerName
        {
            get
            {
                return AppSettings.GetValueOrDefault(ServerNameKey, ServerNameDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(ServerNameKey, value);
            }
        }

        /// <summary>
        /// Plain auto-property that is not backed by the store. It starts as false on each new
        /// UserSettings instance, unlike AutoLogin below.
        /// </summary>
        public bool RememberMe { get; set; }

        /// <summary>
        /// Persists under "AutoLogin" and reads false when no value has been stored.
        /// </summary>
        public bool AutoLogin
        {
            get
            {
                return AppSettings.GetValueOrDefault(AutoLoginKey, AutoLoginDefault);
            }

            set
            {
                AppSettings.AddOrUpdateValue(AutoLoginKey, value);
            }
        }
    }
}
