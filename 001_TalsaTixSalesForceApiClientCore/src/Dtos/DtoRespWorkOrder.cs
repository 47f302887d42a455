/*
 * Holds one work order record as read from the service and turns it into the ModelWorkOrderBasic
 * that callers receive. ToModel copies the text fields across, joins fitment date and time into
 * one string, and parses the asset and organisation ids into numbers only when they parse.
 */
using Newtonsoft.Json;
using System;
using TalsaTix.SalesForce.Api.Client.Core.Dtos.Helpers;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
using TalsaTix.SalesForce.Api.Client.Core.Models;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
	internal sealed class DtoRespWorkOrder
	{
		public string Id { get; set; }
		public string CaseNumber { get; set; }
		public string AccountName { get; set; }
		public string OwnerId { get; set; }
		public string Subject { get; set; }
		public string ScheduledDate { get; set; }
		public string FitmentCenterName { get; set; }
		public string FitmentSlot { get; set; }
		public string FitmentDate { get; set; }
		public string FitmentTime { get; set; }
		public string SitePhysicalCity { get; set; }
		public string Status { get; set; }
		public string Priority { get; set; }

		public string CreatedDate { get; set; }
		public string LastModifiedDate { get; set; }

		/// <summary>
		/// True whenever OwnerId has any non-blank text; a null, empty or whitespace owner marks
		/// the order as not yet taken.
		/// </summary>
		public bool IsMyWorkOrder => !string.IsNullOrWhiteSpace(OwnerId);

		public string AssetId { get; set; }
		public string OrganisationId { get; set; }

		public string EnvironmentKey { get; set; }

		public ModelWorkOrderBasic ToModel(string id = null)
		{
			var result = new ModelWorkOrderBasic() {
				Id = Id,
				IsMyWorkOrder = IsMyWorkOrder,
				WorkOrderNo = CaseNumber,
				AccountName = AccountName,
				Subject = Subject,
				FitmentPartner = FitmentCenterName,
				Region = SitePhysicalCity,
				Status = Status,
				EnvironmentKey = EnvironmentKey
			};
			// With both parts null the interpolation gives a single space, which the steps below
			// turn into an empty string; with only a date, Trim drops the trailing space.
			var dateTime = $"{FitmentDate} {FitmentTime}";
			if (string.IsNullOrWhiteSpace(dateTime)) dateTime = "";
			dateTime = dateTime.Trim();
			result.FitmentDateTime = dateTime;

			// A null, non-numeric or out-of-range value leaves AssetId at its default instead of
			// throwing; OrganisationId below behaves the same way.
			long assetId;
			if (long.TryParse(AssetId, out assetId))
				result.AssetId = assetId;

			long orgId;
			if (long.TryParse(OrganisationId, out orgId))
				result.OrganisationId = orgId;

			return result;
		}
	}
}
