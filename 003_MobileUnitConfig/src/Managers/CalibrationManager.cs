using System.Collections.Generic;
using System.Linq;
using MobileUnitConfig.Entities;
using MobileUnitConfig.Managers.Interfaces;

namespace MobileUnitConfig.Managers
{
    /// <summary>
    /// Calibration manager that provides the necessary calculations.
    /// </summary>
    public class CalibrationManager : ICalibrationManager
    {
        /// <summary>
        /// Gets the calibration multiplier for a given calibration data.
        /// </summary>
        /// <param name="calibrationData">The calibration data.</param>
        /// <returns>The calibration result for the give calibration data.</returns>
        public CalibrationResult CalculateCalibration(CalibrationData calibrationData)
        {
            // Divisor must be non-zero here, because decimal division by zero throws
            // DivideByZeroException; the list overload maps a zero divisor to a ratio of 0
            // instead.
            decimal avgRatio = (decimal)calibrationData.Dividend / (decimal)calibrationData.Divisor;
            return PrecisionHelper(avgRatio);
        }

        /// <summary>
        /// This is calculating an average calibration value where the maximum divisor allowed is 65535 (65k)
        /// and the multiplier is an unsigned integer. For example an measured frequency of 1000000hz is need to be
        /// be converted to a calibrated frequency of 1000hz. To avoid overflowing the unsigned integer the values
        /// are cropped.
        /// 
        /// If the average ratio multiplied by 65535 exceeds 4294967295, the multiplier is cropped to 4294967295
        /// and the divider is recalculated from the cropped multiplier and the average ratio.
        /// </summary>
        /// <param name="calibrationData">The calibration data.</param>
        /// <param name="allowedSpikeDeviationPercentage">The allowed spike deviation percentage.</param>
        /// <param name="allowedSpikesPercentage">The allowed spikes percentage.</param>
        /// <returns>The calibration result that is calculated.</returns>
        public CalibrationResult CalculateCalibration(List<CalibrationData> calibrationData, 
            decimal allowedSpikeDeviationPercentage = 10, decimal allowedSpikesPercentage = 10)
        {
            // This stays the result, with Passed false and all values 0, for null or empty input
            // or a run with too many spikes.
            CalibrationResult result = new CalibrationResult(0, 0, false, 0);

            if (calibrationData != null && calibrationData.Count > 0)
            {
                // A sample with a zero or negative Divisor becomes a ratio of 0. It still counts
                // in the average and the sample count, so it usually also counts as a spike.
                List<decimal> ratios = calibrationData.Select(x => x.Divisor > 0 ? (decimal)x.Dividend / (decimal)x.Divisor : 0).ToList();

                if (ratios != null && ratios.Any())
                {
                    decimal amountOfSamples = ratios.Count;
                    decimal avgRatio = 0;
                    decimal minRatio = 0;
                    decimal maxRatio = 0;
                    decimal spikeRange = 0;
                    avgRatio = ratios.Sum() / amountOfSamples;

                    // The band is relative to the average. An average of 2.0 with 10% gives a
                    // range of 0.2, so ratios from 1.8 to 2.2 are accepted.
                    spikeRange = avgRatio * (allowedSpikeDeviationPercentage / 100);
                    minRatio = avgRatio - spikeRange;
                    maxRatio = avgRatio + spikeRange;
                    
                    // This is the share of outlying samples in percent. For example, 1 outlier in
                    // 20 samples gives 5.
                    decimal spikes = ratios.Count(x => x < minRatio || x > maxRatio) / amountOfSamples * 100;

                    // A spike share equal to the limit still passes.
                    if (spikes <= allowedSpikesPercentage)
                    {
                        result = PrecisionHelper(avgRatio);
                    }
                }
            }

            return result;
        }

        private CalibrationResult PrecisionHelper(decimal avgRatio)
        {
            uint multiplier = 0;
            ushort divider = 0;

            const uint MAX_MULTIPLIER_VALUE = 0xFFFFFFFF;
            const int DIVIDER = 0xFFFF;

            decimal precisionResult = 0;
            // The divider is fixed at 65535 so the fractional part of the ratio survives in an
            // integer multiplier. For example, an average of 1000 gives 65,535,000 / 65535; the
            // cast to uint truncates any fraction.
            precisionResult = DIVIDER * avgRatio;

            if (precisionResult <= MAX_MULTIPLIER_VALUE)
            {
                multiplier = (uint)precisionResult;
                divider = (ushort)DIVIDER;
            }
            else
            {
                multiplier = MAX_MULTIPLIER_VALUE;
                // The ratio is kept by shrinking the divider instead. For example, an average of
                // 100000 would need 6,553,500,000, so the multiplier becomes 4,294,967,295 and the
                // divider 42949 after truncation.
                divider = (ushort)(multiplier / avgRatio);
            }

            // Passed is false if truncation left either value at 0, for instance an average of 0.
            return new CalibrationResult(multiplier, divider, multiplier > 0 && divider > 0, avgRatio);
        }
    }
}
