/*
 * Maps one inspection record to and from JSON and converts its three text fields Type__c,
 * Subtype__c and Status__c to and from SalesForceEnums values. The string constants are the exact
 * text stored in those fields. Each Get method switches on the stored text, and each Set method
 * writes the matching constant. For every value the setters handle, a Set followed by the matching
 * Get returns the same enum. The static helpers reuse the setters on a throwaway instance to turn
 * an enum into its stored text without touching any real record.
 */
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using TalsaTix.SalesForce.Api.Client.Core.Attributes;
using JsonSerializer = Newtonsoft.Json.JsonObjectAttribute;
using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;
using SalesForceEnums = TalsaTix.SalesForce.Api.Client.Core.Utils.SalesForceEnums;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    /// <summary>
    /// OptIn means only members carrying JsonProperty are read or written, so IsComplete and the
    /// Get/Set helpers never appear in the JSON.
    /// </summary>
    [JsonSerializer(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal sealed class DtoInspection
    {
        #region CONSTANTS

        /// <summary>
        /// These two are internal so other code can compare Type__c text directly; the switch in
        /// GetInspectionType needs the stored text to match exactly, including case and the hyphen.
        /// </summary>
        internal const string InspectionTypePre = "Pre-Inspection";
        internal const string InspectionTypePost = "Post-Inspection";
        /// <summary>
        /// Status__c stores "Unticked" for a failed section and "Ticked" for a passed one; "None"
        /// is written only by SetSectionStatus for enum values other than Failed and Passed.
        /// </summary>
        private const string SectionStatusFailed = "Unticked";
        private const string SectionStatusPassed = "Ticked";
        private const string SectionStatusNone = "None";
        private const string SectionTypeInterior = "Interior";
        private const string SectionTypeExterior = "Exterior";
        private const string SectionTypeDashboard = "Dashboard Warning Lights";
        private const string SectionTypeOther = "Other";
        private const string SectionTypeSignature = "Signature";

        #endregion

        #region PROPERTIES

        [DtoCreateable(false)]
        [DtoUpdateable(false)]
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        /// <summary>
        /// Case__c is the only mapped field here marked creatable but not updatable.
        /// </summary>
        [DtoCreateable(true)]
        [DtoUpdateable(false)]
        [JsonProperty(PropertyName = "Case__c")]
        public string WorkOrderId { get; set; }

        [DtoCreateable(false)]
        [DtoUpdateable(false)]
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }

        [DtoCreateable(true)]
        [DtoUpdateable(true)]
        [JsonProperty(PropertyName = "Description__c")]
        public string Description { get; set; }

        [DtoCreateable(true)]
        [DtoUpdateable(true)]
        [JsonProperty(PropertyName = "Type__c")]
        public string TypeC { get; set; }

        [DtoCreateable(true)]
        [DtoUpdateable(true)]
        [JsonProperty(PropertyName = "Subtype__c")]
        public string SubtypeC { get; set; }

        [DtoCreateable(true)]
        [DtoUpdateable(true)]
        [JsonProperty(PropertyName = "Status__c")]
        public string StatusC { get; set; }

        /// <summary>
        /// True only when Status__c holds exactly "Ticked"; "Unticked", "None", null or any other
        /// text all give false.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                if (this.GetSectionStatus() == SalesForceEnums.InspectionSectionStatus.Passed)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Null or unrecognised Type__c text matches no case and keeps the initial PreInspection,
        /// so a record with no type reads as a pre-inspection.
        /// </summary>
        public SalesForceEnums.InspectionType GetInspectionType()
        {
            var inspectionType = SalesForceEnums.InspectionType.PreInspection;
            switch (this.TypeC)
            {
                case InspectionTypePre:
                    inspectionType = SalesForceEnums.InspectionType.PreInspection;
                    break;
                case InspectionTypePost:
                    inspectionType = SalesForceEnums.InspectionType.PostInspection;
                    break;
            }
            return inspectionType;
        }

        /// <summary>
        /// Unrecognised or null Subtype__c text returns Other, so it cannot be told apart from a
        /// stored "Other".
        /// </summary>
        public SalesForceEnums.InspectionSectionType GetSectionType()
        {
            var sectionType = SalesForceEnums.InspectionSectionType.Other;
            switch (this.SubtypeC)
            {
                case SectionTypeInterior:
                    sectionType = SalesForceEnums.InspectionSectionType.Interior;
                    break;
                case SectionTypeExterior:
                    sectionType = SalesForceEnums.InspectionSectionType.Exterior;
                    break;
                case SectionTypeDashboard:
                    sectionType = SalesForceEnums.InspectionSectionType.Dashboard;
                    break;
                case SectionTypeOther:
                    sectionType = SalesForceEnums.InspectionSectionType.Other;
                    break;
                case SectionTypeSignature:
                    sectionType = SalesForceEnums.InspectionSectionType.Signature;
                    break;
            }
            return sectionType;
        }

        /// <summary>
        /// There is no case for "None": that text, null and any unknown text all return None
        /// through the initial value.
        /// </summary>
        public SalesForceEnums.InspectionSectionStatus GetSectionStatus()
        {
            var sectionStatus = SalesForceEnums.InspectionSectionStatus.None;
            switch (this.StatusC)
            {
                case SectionStatusFailed:
                    sectionStatus = SalesForceEnums.InspectionSectionStatus.Failed;
                    break;
                case SectionStatusPassed:
                    sectionStatus = SalesForceEnums.InspectionSectionStatus.Passed;
                    break;
            }
            return sectionStatus;
        }

        /// <summary>
        /// An enum value with no case leaves TypeC unchanged, which is null on a fresh instance.
        /// </summary>
        public void SetInspectionType(SalesForceEnums.InspectionType type)
        {
            switch (type)
            {
                case SalesForceEnums.InspectionType.PreInspection:
                    this.TypeC = InspectionTypePre;
                    break;
                case SalesForceEnums.InspectionType.PostInspection:
                    this.TypeC = InspectionTypePost;
                    break;
            }
        }

        public void SetSectionType(SalesForceEnums.InspectionSectionType type)
        {
            switch (type)
            {
                case SalesForceEnums.InspectionSectionType.Interior:
                    this.SubtypeC = SectionTypeInterior;
                    break;
                case SalesForceEnums.InspectionSectionType.Exterior:
                    this.SubtypeC = SectionTypeExterior;
                    break;
                case SalesForceEnums.InspectionSectionType.Dashboard:
                    this.SubtypeC = SectionTypeDashboard;
                    break;
                case SalesForceEnums.InspectionSectionType.Other:
                    this.SubtypeC = SectionTypeOther;
                    break;
                case SalesForceEnums.InspectionSectionType.Signature:
                    this.SubtypeC = SectionTypeSignature;
                    break;
            }
        }

        /// <summary>
        /// Unlike the other setters this one has a default branch, so every input writes some text
        /// and StatusC is never left as it was.
        /// </summary>
        public void SetSectionStatus(SalesForceEnums.InspectionSectionStatus type)
        {
            switch (type)
            {
                case SalesForceEnums.InspectionSectionStatus.Failed:
                    this.StatusC = SectionStatusFailed;
                    break;
                case SalesForceEnums.InspectionSectionStatus.Passed:
                    this.StatusC = SectionStatusPassed;
                    break;
                default:
                    this.StatusC = SectionStatusNone;
                    break;
            }
        }

        /// <summary>
        /// Writes "Unticked" first and overwrites it with "Ticked" when isComplete is true; this
        /// overload never writes "None".
        /// </summary>
        public void SetSectionStatus(bool isComplete)
        {
            this.StatusC = SectionStatusFailed;
            if (isComplete)
            {
                this.StatusC = SectionStatusPassed;
            }
        }

        #region STATIC HELPERS

        /// <summary>
        /// For example, PostInspection sets TypeC to "Post-Inspection" on the temporary instance
        /// and that text is returned; a value SetInspectionType does not handle returns null.
        /// </summary>
        public static string GetInspectionTypeName(SalesForceEnums.InspectionType inspectionType)
        {
            var dtoInspection = new DtoInspection();
            dtoInspection.SetInspectionType(inspectionType);
            return dtoInspection.TypeC;
        }

        /// <summary>
        /// Values SetSectionType has no case for return null, since the fresh instance starts with
        /// SubtypeC null.
        /// </summary>
        public static string GetSectionTypeName(SalesForceEnums.InspectionSectionType sectionType)
        {
            var dtoInspection = new DtoInspection();
            dtoInspection.SetSectionType(sectionType);
            return dtoInspection.SubtypeC;
        }

        /// <summary>
        /// Never returns null, because the status setter's default branch turns unhandled values
        /// into "None".
        /// </summary>
        public static string GetSectionStatusName(SalesForceEnums.InspectionSectionStatus sectionStatus)
        {
            var dtoInspection = new DtoInspection();
            dtoInspection.SetSectionStatus(sectionStatus);
            return dtoInspection.StatusC;
        }

        #endregion
    }
}
