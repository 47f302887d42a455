/*
 * Two update permissions, one for odometer and one for engine hours, each paired with its own
 * FailReason value.
 */
using TechnicianTool.Mobile.Api.Common.Enums;

namespace TechnicianTool.Mobile.Api.Common.Models.Config
{
	public class CanUpdateMobileConfigurations
	{

		public bool CanUpdateOdometer { get; set; }

		public bool CanUpdateEngineHours { get; set; }

		public FailReason FailReasonOdometer { get; set; }

		public FailReason FailReasonEngineHours { get; set; }
	}
}
