/*
 * Pairs a calibration DateTime with a Pulses value held as text.
 */
using System;

namespace TechnicianTool.Mobile.Api.Shared.Models.Config
{
    public class CalibrationStatusModel
    {
        public DateTime CalibrationDate { get; set; }
        public string Pulses { get; set; }
    }
}
