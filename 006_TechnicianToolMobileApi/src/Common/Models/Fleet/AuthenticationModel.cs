/*
 * Login request fields, and the result of an authentication attempt, whose success flag is derived
 * from its status.
 */
using TechnicianTool.Mobile.Api.Common.Models.Common;

namespace TechnicianTool.Mobile.Api.Common.Models.Fleet
{
	public class AuthenticationModel
	{
		public int Hash { get; set; }
		public string Username { get; set; }
        public string Password { get; set; }
		public bool RememeberMe { get; set; }

		public bool ResetToken { get; set; }
	}

	public class AuthenticationResultModel
	{
		/// <summary>
		/// Starts with a default GallaRoUser, so the user is non-null unless a caller replaces it.
		/// </summary>
		public AuthenticationResultModel()
		{
			var defaultUser = new GallaRoUser();
			 
			GallaRoUser = defaultUser;
		}

		public AuthenticateResultStatus Status { get; set; }

		public long AccountId { get; set; }

		public string AuthToken { get; set; }

		public string FullName { get; set; }

		/// <summary>
		/// Computed on each read; it is true only when Status equals Success.
		/// </summary>
		public bool Success { get { return Status == AuthenticateResultStatus.Success; } }
		public GallaRoUser GallaRoUser { get; set; }
	}
}
