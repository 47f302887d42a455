/*
 * Plain data holder for one asset record, combining descriptive text fields with numeric
 * organisation, site group and asset identifiers. Nothing is validated or derived here. The empty
 * constructor leaves every string null and every numeric id at zero until a caller or deserializer
 * fills them in.
 */
namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelAsset
    {
        public string AssetId { get; set; }
        public string AccountId { get; set; }
        public string RegistrationNumber { get; set; }
        public string Description { get; set; }
        public string SiteName { get; set; }
        public string AssetStatus { get; set; }
        public string AssetType { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string Year { get; set; }
        public string Colour { get; set; }
        public string FleetNumber { get; set; }
        public string EngineNumber { get; set; }
        public string VinNumber { get; set; }
        public string FuelType { get; set; }
        public string EnvironmentId { get; set; }
        /// <summary>
        /// OrganisationGroupId is a long, while the Legacy ids below are ints, so the two sets of
        /// ids do not share a range.
        /// </summary>
        public long OrganisationGroupId { get; set; }
        public int LegacyOrganisationGroupId { get; set; }
        public int LegacySiteGroupId { get; set; }
        public int LegacyAssetId { get; set; }
        public string OrganisationLegalEntityName { get; set; }
        public string PriraTorSiteName { get; set; }
        public string VinSource { get; set; }


        #region Constructor

        public ModelAsset()
        {
        }
        #endregion Constructor

    }
}
