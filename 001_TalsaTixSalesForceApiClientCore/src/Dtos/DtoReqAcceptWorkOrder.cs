/*
 * Two update payloads for a work order: one accepts it for a technician and one withdraws that
 * acceptance. Accepting sets Accept_Case__c to true, records the technician contact and the owner
 * user, and moves a status containing "new" to the accepted status. De-accepting sets the flag to
 * false, blanks the technician and hands ownership to the given creator user. In both, Id is the
 * record key and is flagged neither createable nor updateable.
 */
using System;
using Newtonsoft.Json;
using TalsaTix.SalesForce.Api.Client.Core.Attributes;
// ReSharper disable InconsistentNaming

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoReqDeAcceptWorkOrder
    {
        public DtoReqDeAcceptWorkOrder(string workOrderId, string creatorUserId)
        {
            Id = workOrderId;
            AcceptWorkOrder = false;
            // This is an empty string rather than null, so Technician__c serializes as "" instead
            // of null.
            TechnicianId = "";
            OwnerId = creatorUserId;
        }

        [JsonProperty(PropertyName = "Id")]
        [DtoCreateable(false)]
        [DtoUpdateable(false)]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "Technician__c")]
        [DtoCreateable(false)]
        [DtoUpdateable(true)]
        public string TechnicianId { get; set; }

        [DtoCreateable(false)]
        [DtoUpdateable(true)]
        [JsonProperty(PropertyName = "OwnerId")]
        public string OwnerId { get; set; }

        [JsonProperty(PropertyName = "Accept_Case__c")]
        [DtoCreateable(false)]
        [DtoUpdateable(true)]
        public bool AcceptWorkOrder { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoReqAcceptWorkOrder
    {
        public DtoReqAcceptWorkOrder(string workOrderId, string userId, string contactId, string currentStatus)
        {
            Id = workOrderId;
            TechnicianId = contactId;
            OwnerId = userId;
            AcceptWorkOrder = true;
            Status = currentStatus;
            // The match is a case-insensitive substring test, so "New" and "Renewed" both qualify
            // and any other status passes through unchanged. A null currentStatus throws here.
            if (currentStatus.ToLower().Contains("new"))
            {
                Status = DtoWorkOrderStatus.GetStatus(Utils.SalesForceEnums.WorkOrderStatus.Accepted);
            }
        }

        [DtoUpdateable(false)]
        [JsonProperty(PropertyName = "Id")]
        [DtoCreateable(false)]
        public string Id { get; set; }

        [DtoUpdateable(true)]
        [JsonProperty(PropertyName = "Accept_Case__c")]
        [DtoCreateable(false)]
        public bool AcceptWorkOrder { get; set; }

        [JsonProperty(PropertyName = "Technician__c")]
        [DtoUpdateable(true)]
        [DtoCreateable(false)]
        public string TechnicianId { get; set; }

        [DtoUpdateable(true)]
        [DtoCreateable(false)]
        [JsonProperty(PropertyName = "OwnerId")]
        public string OwnerId { get; set; }

        [DtoUpdateable(true)]
        [DtoCreateable(false)]
        [JsonProperty(PropertyName = "Status")]
        public string Status { get; set; }
    }
}
