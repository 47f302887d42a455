/*
 * Payload that marks a work order completed. The id constructor sets the status text to whatever
 * DtoWorkOrderStatus.GetStatus returns for Completed and turns partner sharing off. Id is flagged
 * false for both DtoUpdateable and DtoCreateable. Status and the sharing flag are flagged
 * updateable but not createable.
 */
using TalsaTix.SalesForce.Api.Client.Core.Attributes;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoWorkOrderCompleted
    {
        #region ctor's

        public DtoWorkOrderCompleted()
        {
            Id = null;
            Status = null;
            // The default is true, but the id constructor runs this one first and then overwrites
            // it with false.
            IsShareWithPartner = true;
        }

        public DtoWorkOrderCompleted(string id) : this()
        {
            Id = id;
            IsShareWithPartner = false;
            Status = DtoWorkOrderStatus.GetStatus(SalesForceEnums.WorkOrderStatus.Completed);
        }

        #endregion

        #region DTO

        [DtoUpdateable(false)]
        [DtoCreateable(false)]
        [JsonProperty(PropertyName = "Id")]
        public string Id { get; set; }

        [DtoCreateable(false)]
        [JsonProperty(PropertyName = "Status")]
        [DtoUpdateable(true)]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "Share_with_Partner__c")]
        [DtoCreateable(false)]
        [DtoUpdateable(true)]
        public bool IsShareWithPartner { get; set; }

        #endregion
    }
}
