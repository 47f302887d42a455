using System.Collections.Generic;

namespace TalsaTix.SalesForce.Api.Client.Core.Utils
{
    internal class TestOrgAsset
    {
        /// <summary>
        /// Never assigned in the shown code.
        /// </summary>
        private static List<TestOrgAsset> _uatData = null;
        private static string UatEnvironment = "uat.fleetportal.example";

        public TestOrgAsset(string enviroment,long org, long asset)
        {
            Environment = enviroment;
            OrgId = org;
            AssetId = asset;
        }
        public string Environment { get; set; }
        public long OrgId { get; set; }
        public long AssetId { get; set; }
        /// <summary>
        /// Gets the test org asset.
        /// </summary>
        /// <returns>The test org asset.</returns>
        /// <param name="enviroment">Environment.</param>
        /// <param name="org">Organisation id.</param>
        /// <param name="asset">Asset id.</param>
        public static TestOrgAsset GetTestOrgAsset(string enviroment, long org, long asset)
        {
            // Missing data falls back to the UAT organisation and asset. The same fallback is used
            // for any non-UAT environment, and a UAT environment gets the supplied ids.
            if (string.IsNullOrWhiteSpace(enviroment) || org == 0 || asset == 0)
                return new TestOrgAsset( UatEnvironment,-5288458383792327239, 2822610713888048651);
            
            if (!enviroment.StartsWith("uat."))
                return new TestOrgAsset(UatEnvironment, -5288458383792327239, 2822610713888048651);
            return new TestOrgAsset(enviroment, org, asset);
        }

        /// <summary>
        /// Ignores url and always returns the UAT default.
        /// </summary>
        static TestOrgAsset GetTestOrgAsset(string url)
        {
            return new TestOrgAsset(UatEnvironment, -5288458383792327239, 2822610713888048651);
        }

    }
}
