/*
 * Reduced work order record for listings, holding the number, account, status, fitment time, ids
 * and ownership flags.
 */
using TalsaTix.SalesForce.Api.Client.Core.Utils;


namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public sealed class ModelWorkOrderBasic
    {
        public string Id { get; set; }

        public string WorkOrderNo { get; set; }
       
        public string AccountName { get; set; }
     
        public string Subject { get; set; }
      
        public string FitmentPartner { get; set; }

        public string Region { get; set; }

        public string Status { get; set; }

        public SalesForceEnums.WorkOrderStatus StatusEnum { get; set; }

        public string FitmentDateTime { get; set; }
       
        public long AssetId { get; set; }
     
        public long OrganisationId { get; set; }
     
        public string EnvironmentKey { get; set; }

        /// <summary>
        /// Unlike the full work order, this flag is a plain settable value. Nothing here derives it
        /// from TechnicianId or IsAccepted, so it can disagree with them.
        /// </summary>
        public bool IsMyWorkOrder { get; set; }

        public string TechnicianId { get; set; }

        public string OwnerId { get; set; }

        public bool IsAccepted { get; set; }
    }
}
