/*
 * Produces a CalibrationResult in three ways: from sampled data with spike tolerance percentages,
 * from a distance with start and end pulse counts, or from a manual dividend and divisor. It also
 * holds the chosen calibration type, the connected frequency lines with the selected one, and the
 * frequency parameter as settable state.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Models;

namespace TechnicianTool.Core.Services.Contracts
{
    public interface ICalibrationService
    {
        CalibrationResult CalculateCalibration(List<CalibrationData> calibrationData,
                                               decimal allowedSpikeDeviationPercentage, decimal allowedSpikesPercentage);

        CalibrationResult CalculateCalibrationByDistance(uint Distance, ulong startPulse, ulong endPulse);

        CalibrationResult CalculateManualCalibration(uint Dividend, ulong Divisor);

        Task NavigateTo(CalibrationType calibrationType);

        void SetFrequencyParameter();

        Dictionary<string, string> ConnectedFrequencyLines { get; set; }

        DeviceParameter FrequencyParameter { get; set; }

        DeviceParameter FrequencyInputConfigParameter { get; }

        string SelectedFrequencyLine { get; set; }

        CalibrationType CalibrationType { get; set; }

        string CalibrationTypeName { get; }
    }
}
