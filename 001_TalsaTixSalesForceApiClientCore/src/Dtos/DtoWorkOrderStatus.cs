/*
 * Status update payload plus a two-way mapping between the WorkOrderStatus enum and the remote
 * status text. GetStatus is an exact mapping from each supported enum value to a fixed string, and
 * it throws for any other value. GetStatusEnum goes the other way by testing keywords in a fixed
 * order and returning the first match, with Unknown for blank or unmatched text.
 */
using System;
using TalsaTix.SalesForce.Api.Client.Core.Attributes;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoWorkOrderStatus
    {
        #region ctor's

        public DtoWorkOrderStatus()
        {
            Id = null;
            Status = null;
        }

        public DtoWorkOrderStatus(string id, string status)
            : this()
        {
            Id = id;
            Status = status;
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, but sets both fields itself. An
        /// unsupported enum value makes GetStatus throw here, so the object is never created.
        /// </summary>
        public DtoWorkOrderStatus(string id, SalesForceEnums.WorkOrderStatus status)
        {
            Id = id;
            Status = GetStatus(status);
        }

        #endregion

        #region DTO

        [JsonProperty(PropertyName = "Id")]
        [DtoUpdateable(false)]
        [DtoCreateable(false)]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "Status")]
        [DtoUpdateable(true)]
        [DtoCreateable(false)]
        public string Status { get; set; }

        #endregion

        #region Status

        /// <summary>
        /// Sent verbatim as the Status value, so each string must equal the remote status text
        /// exactly.
        /// </summary>
        private const string Accepted = "Accepted (To be scheduled)";
        private const string InProgress = "In Progress";
        private const string Completed = "Completed - Awaits QC";
        private const string Reschedule = "Reschedule";
        private const string QcPending = "QC Pending";

        internal static string GetStatus(SalesForceEnums.WorkOrderStatus status)
        {
            switch (status)
            {
                case SalesForceEnums.WorkOrderStatus.Accepted:
                    return Accepted;
                case SalesForceEnums.WorkOrderStatus.InProgress:
                    return InProgress;
                case SalesForceEnums.WorkOrderStatus.Completed:
                    return Completed;
                case SalesForceEnums.WorkOrderStatus.Reschedule:
                    return Reschedule;
                case SalesForceEnums.WorkOrderStatus.QcPending:
                    return QcPending;
                // Reached by enum values with no case above, for example Unknown.
                default:
                    throw new Exception($"The defined status '{status}' is not supported.");
            }
        }

        internal static SalesForceEnums.WorkOrderStatus GetStatusEnum(string status)
        {
            // Null, empty or whitespace-only text maps to Unknown instead of throwing.
            if (string.IsNullOrWhiteSpace(status))
                return SalesForceEnums.WorkOrderStatus.Unknown;

            string lStatus = status.Trim().ToLower();
            // The order of these checks matters because the first passing check wins. For example,
            // text that passes both the "accepted" and "pending" checks maps to Accepted, never to
            // QcPending.
            if (lStatus.ContainsIgnoreCase("accepted"))
                return SalesForceEnums.WorkOrderStatus.Accepted;

            if (lStatus.ContainsIgnoreCase("progress"))
                return SalesForceEnums.WorkOrderStatus.InProgress;

            if (lStatus.ContainsIgnoreCase("complete"))
                return SalesForceEnums.WorkOrderStatus.Completed;

            if (lStatus.ContainsIgnoreCase("reschedule"))
                return SalesForceEnums.WorkOrderStatus.Reschedule;

            if (lStatus.ContainsIgnoreCase("pending"))
                return SalesForceEnums.WorkOrderStatus.QcPending;

            return SalesForceEnums.WorkOrderStatus.Unknown;
        }

        #endregion
    }
}
