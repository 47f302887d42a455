/*
 * Holds per-user preferences: credentials, current and previous username, server address and name,
 * measurement, consumption and date/time format choices, user type and login flags. AppSettings
 * exposes the underlying ISettings store.
 */
namespace TechnicianTool.Core
{
    public interface IUserSettings
    {
        ISettings AppSettings { get; }

        string Username { get; set; }

        string OldUsername {get;set;}

        string Password { get; set; }

        string MeasurementType { get; set; }

        string ConsumptionType { get; set; }

        string DateSeparatorType { get; set; }

        string DateFormatType {get;set;}

        string TimeFormatType {get;set;}

        string Server { get; set; }

        string ServerName { get; set; }
        
        bool IsSalesforceFirstTimeLogin {get;set;}
        
        string UserType {get;set;}
            
        bool AutoLogin {get;set;}
        
        bool RememberMe { get; set; }

        void Clear();
    }

}
