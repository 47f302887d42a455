/*
 * Full work order record covering the account, contact, fitment, device, configuration and pricing
 * details. The status is held both as raw text and as an enum, and this class does not keep the
 * two in step. Ownership is derived rather than stored: IsMyWorkOrder is read-only and follows
 * from TechnicianId and IsAccepted.
 */
using TalsaTix.SalesForce.Api.Client.Core.Utils;

namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public sealed class ModelWorkOrder
    {
        #region Field Properties

        public string Id { get; set; }

        public string TechnicianId { get; set; }

        public string OwnerId { get; set; }

        public bool IsAccepted { get; set; }

        public string AccountName { get; set; }
        public string WorkOrderNumber { get; set; }
        public string Subject { get; set; }
        public string Status { get; set; }

        public SalesForceEnums.WorkOrderStatus StatusEnum { get; set; }

        public string Priority { get; set; }
        public string Description { get; set; }
        public string ContactName { get; set; }
        public string ContactPhone { get; set; }
        public string Address { get; set; }
        public string FitmentPartner { get; set; }
        public string AccountId { get; set; }
        public string FitmentCenterId { get; set; }
        public string FitmentDateTime { get; set; }
        public long AssetId { get; set; }
        public long OrganisationId { get; set; }
        public string DeviceSerial { get; set; }
        public string EnvironmentKey { get; set; }
        public string ConfigurationGroup { get; set; }
        public string ConfigurationStatus { get; set; }
        public string MobileDeviceType { get; set; }
        public string AdditionalMobileDevice { get; set; }
        public string PriceBook2Id { get; set; }
        public string CurrencyIsoCode { get; set; }

        /// <summary>
        /// The value is true only when a technician is assigned and the order has been accepted.
        /// For example, TechnicianId "T1" with IsAccepted false gives false.
        /// </summary>
        public bool IsMyWorkOrder
        {
            get
            {
                return !string.IsNullOrWhiteSpace(TechnicianId) && IsAccepted;
            }
        }

        #endregion Field Properties

    }
}
