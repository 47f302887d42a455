/*
 * Lazily builds one shared mobile API client: the first call resolves the configuration service,
 * decrypts the stored hash with the stored key and passes the result to the client's constructor.
 */
using TechnicianTool.Mobile.Api.Client;
using MvvmCross.Platform;

namespace TechnicianTool.Core
{
	public class ApiDataService
	{
		private static readonly string _hash = "<ENCRYPTED_API_HASH>";
		private static readonly string _key = "<API_HASH_KEY>";

        public ApiDataService()
        {
        }

        private static TechnicianToolMobileApiClient _instance;
		public static TechnicianToolMobileApiClient Instance()
		{
			// Built only once; every later call returns the same client.
			if (_instance == null)
			{
				var _service = Mvx.Resolve<IApplicationConfigurationService>();
				var securityHash = _service.DecryptHash(_hash, _key);
				_instance = new TechnicianToolMobileApiClient(securityHash);
			}

			return _instance;
		}
	}
}
