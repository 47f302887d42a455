/*
 * Holds three settable strings for an APN: its name, a user name and a password, with no checks on
 * them.
 */
namespace TechnicianTool.Core.Models
{
    public class ApnData
    {
        public ApnData()
        {
        }

        public string ApnName
        {
            get;
            set;
        }

        public string Username
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }
    }
}
