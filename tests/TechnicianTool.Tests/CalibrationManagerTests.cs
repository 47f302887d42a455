/*
 * Pins how CalculateCalibration turns pulse samples into a multiplier and divider pair: one sample
 * or a list, the divider fixed at 65535 while the product fits a uint, the cropped case, spike
 * rejection, and the failing and throwing inputs.
 */
using System;
using System.Collections.Generic;
using MobileUnitConfig.Entities;
using MobileUnitConfig.Managers;
using Xunit;

namespace TechnicianTool.Tests
{
    public class CalibrationManagerTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every [Fact], so each test gets its own
        /// manager and none sees another's state.
        /// </summary>
        private readonly CalibrationManager _manager = new CalibrationManager();

        [Fact]
        public void SingleSampleKeepsTheRatioOverTheFixedDivider()
        {
            // 1000 / 1 = 1000; 1000 * 65535 = 65,535,000 fits a uint.
            CalibrationResult result = _manager.CalculateCalibration(new CalibrationData(1000, 1));

            Assert.True(result.Passed);
            Assert.Equal(65535000u, result.Multiplier);
            Assert.Equal((ushort)65535, result.Divider);
            Assert.Equal(1000m, result.AverageRatio);
        }

        [Fact]
        public void LargeRatioCropsTheMultiplierAndShrinksTheDivider()
        {
            // 100000 * 65535 overflows a uint: 4,294,967,295 / 100000 = 42949 after truncation.
            CalibrationResult result = _manager.CalculateCalibration(new CalibrationData(100000, 1));

            Assert.True(result.Passed);
            // The multiplier is clamped at the uint maximum and the divider shrinks so their
            // quotient still approximates the ratio: 4294967295 / 42949 is about 100001.6.
            Assert.Equal(uint.MaxValue, result.Multiplier);
            Assert.Equal((ushort)42949, result.Divider);
        }

        [Fact]
        public void ListAveragesTheRatiosAndAcceptsSpikesUpToTheLimit()
        {
            // Nine ratios of 2 and one of 3: average 2.1, band 1.89..2.31, one spike in ten = 10%.
            var samples = new List<CalibrationData>();
            for (int i = 0; i < 9; i++)
            {
                samples.Add(new CalibrationData(20, 10));
            }
            samples.Add(new CalibrationData(30, 10));

            CalibrationResult result = _manager.CalculateCalibration(samples);

            Assert.True(result.Passed);
            // 21 / 10 is exact in decimal, so the average compares equal to 2.1m without a
            // tolerance.
            Assert.Equal(2.1m, result.AverageRatio);
            Assert.Equal(137623u, result.Multiplier); // 65535 * 2.1 = 137623.5, truncated
            // The divider stays at 65535 because 137623 fits a uint; only an overflowing product
            // lowers it.
            Assert.Equal((ushort)65535, result.Divider);
        }

        [Fact]
        public void ListWithTooManySpikesOrNoSamplesFails()
        {
            // Ratios 1, 1, 1, 3: average 1.5, band 1.35..1.65: every sample is a spike.
            var spiky = new List<CalibrationData>
            {
                new CalibrationData(1, 1), new CalibrationData(1, 1), new CalibrationData(1, 1), new CalibrationData(3, 1)
            };

            CalibrationResult result = _manager.CalculateCalibration(spiky);

            Assert.False(result.Passed);
            // A failed result carries a zero multiplier, so Passed, not the multiplier, tells
            // success.
            Assert.Equal(0u, result.Multiplier);
            // An empty list reports failure rather than throwing, unlike the single sample with a
            // zero divisor below.
            Assert.False(_manager.CalculateCalibration(new List<CalibrationData>()).Passed);
        }

        [Fact]
        public void SingleSampleWithZeroDivisorThrows()
        {
            // The division by zero is not caught inside the manager; the exception reaches the
            // caller.
            Assert.Throws<DivideByZeroException>(() => _manager.CalculateCalibration(new CalibrationData(5, 0)));
        }
    }
}
