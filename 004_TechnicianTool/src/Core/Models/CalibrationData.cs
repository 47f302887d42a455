/*
 * Carries one dividend and divisor pair for the calibration contract; the two-argument constructor
 * sets both, and the empty one leaves them at zero.
 */
using MobileUnitConfig.Entities.Interfaces;
using MobileUnitConfig.Entities;

namespace TechnicianTool.Core.Models
{
    public class CalibrationData: ICalibrationData
    {
        public int Dividend { get; set; }
        public int Divisor { get; set; }

        public CalibrationData()
        {
        }

        public CalibrationData(int dividend, int divisor)
        {
            this.Dividend = dividend;
            this.Divisor = divisor;
        }
    }
}
