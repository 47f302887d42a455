/*
 * Two plain shapes: a calibration status that pairs a date with a pulse count kept as text, and a
 * comms log row with asset and device identity plus message details.
 */
using System;

namespace TechnicianTool.Mobile.Api.Common.Models.Config
{
    public class CalibrationStatusModel
    {
        public DateTime CalibrationDate { get; set; }

        public string Pulses { get; set; }
    }

    public class CommsLogEntry
    {
	public long AssetId { get; set; }
	public long MobileDeviceId { get; set; }
	public string MobileDeviceType { get; set; }
	public string ConfigGroupName { get; set; }
	public string SerialNumber { get; set; }
	public string ImeiNumber { get; set; }
	public string StarterCut { get; set; }
	public string MessageSubTypeStr { get; set; }
	/// <summary>
	/// The status date arrives as text, not as a DateTime.
	/// </summary>
	public string ZonedMessageStatusDate { get; set; }
	public string MessageStatusStr { get; set; }
	public string Value { get; set; }
    }
}
