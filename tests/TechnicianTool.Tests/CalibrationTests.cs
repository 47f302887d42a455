/*
 * Drives the calibrate dialog of Truck 7's Diagnostics screen through the host runner, then reads
 * the unit's frequency input configuration back over the Bluetooth service connection to check
 * what was written. Calibration opens the asset and picks a line and an option; each test then
 * types and taps as a user would. Sampled results are checked against a frequency band, since the
 * unit's inputs are only about their nominal frequency.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using AndroidHost;
using TechnicianTool.Core;
using TechnicianTool.Core.Bluetooth;
using TechnicianTool.Core.BluetoothEnums;
using TechnicianTool.Core.Converters;
using TechnicianTool.Core.Models;
using Xunit;

namespace TechnicianTool.Tests
{
    /// <summary>
    /// From Diagnostics of Truck 7, connected to its unit over Bluetooth: the calibrate button of
    /// the Speed or RPM line, a calibration chosen, run, and its result read back from the unit's
    /// frequency input configuration (stubs/Android/TelematicsUnits.json: F1 about 250 Hz, F2
    /// about 40 Hz, 54000 m/h, pulses up 250 a second), as a fleet user in stubs/AndroidHost.
    /// </summary>
    [Collection("Mvx")]
    public class CalibrationTests
    {
        [Fact]
        public async Task ManualSpeedFactorIsValidatedAndWrittenToInputOne()
        {
            var runner = Calibration("install_item_calibrate 1", 1);
            // The factor is checked as it is typed: below 10 the field shows the minimum message
            // before anything is saved.
            Assert.Contains(string.Format(LanguageResolver.ValueCannotNotLessThanText, 10), runner.Execute("type InputValueTextField 5"));
            runner.Execute("type InputValueTextField 2000");

            Assert.Contains(LanguageResolver.CalibrationValuesSavedText, runner.Execute("tap DONE"));
            // 1000 m an hour a second over 2000 pulses: 1800
            var unit = await Unit(DeviceParameter.FrequencyInput1Configuration);
            // 1800 * 65535 = 117,963,000 fits a uint, so the divisor stays 65535; the trigger
            // levels are compared too, pinning the whole record written.
            Assert.Equal((1800u * 65535, (ushort)65535, (ushort)1000, (ushort)3000),
                (unit.ConversionMultiplier, unit.ConversionDivisor, unit.InputLowTriggerLevel, unit.InputHighTriggerLevel));
            Assert.Contains("toolbar_title TextView \"DIAGNOSTICS\"", runner.Execute("button 1"));
        }

        [Fact]
        public async Task RpmIsValidatedThenSampledAndWrittenToInputTwo()
        {
            var runner = Calibration("install_item_calibrate 3", 2);
            // The RPM field accepts 1 to 10000; 0, 20000 and a non-number each give their own
            // message.
            Assert.Contains(string.Format(LanguageResolver.ValueCannotNotLessThanText, 1), runner.Execute("type menuItem_calibration_input_value_editText 0"));
            Assert.Contains(string.Format(LanguageResolver.ValueCannotNotMoreThanText, 10000), runner.Execute("type menuItem_calibration_input_value_editText 20000"));
            Assert.Contains(LanguageResolver.ProvideValueText, runner.Execute("type menuItem_calibration_input_value_editText x"));
            runner.Execute("type menuItem_calibration_input_value_editText 1000");

            Assert.Contains(string.Format(LanguageResolver.CalibrationSuccessfulText, LanguageResolver.RpmText), runner.Execute("tap Start"));
            // 1000 rpm over 39 to 41 Hz
            var unit = await Unit(DeviceParameter.FrequencyInput2Configuration);
            Assert.Equal(65535, unit.ConversionDivisor);
            // A higher frequency gives a smaller multiplier, so 41 Hz sets the lower bound:
            // 65,535,000 / 41 = 1,598,414 and 65,535,000 / 39 = 1,680,384; multiplying before
            // dividing keeps the integer division from dropping digits.
            Assert.InRange(unit.ConversionMultiplier, 65535u * 1000 / 41, 65535u * 1000 / 39);
        }

        [Fact]
        public async Task SpeedByGpsIsSampledWrittenToInputOneAndTheSpeedSourceGivenBack()
        {
            var runner = Calibration("install_item_calibrate 1", 2);

            Assert.Contains(string.Format(LanguageResolver.CalibrationSuccessfulText, LanguageResolver.Speed), runner.Execute("tap Start"));
            // 54000 m/h over 248 to 252 Hz
            var unit = await Unit(DeviceParameter.FrequencyInput1Configuration);
            Assert.Equal(65535, unit.ConversionDivisor);
            // 65535 * 54000 = 3,538,890,000 still fits a uint; the band runs from 14,043,214 at
            // 252 Hz to 14,269,717 at 248 Hz.
            Assert.InRange(unit.ConversionMultiplier, 65535u * 54000 / 252, 65535u * 54000 / 248);
            // The speed source is read as its own parameter after the run: calibrating by GPS ends
            // with it set to frequency input 1.
            var source = await BluetoothLE.ServiceConnection.GetParameters(new List<DeviceParameter> { DeviceParameter.SystemSelectedSpeedSource }, CancellationToken.None);
            Assert.Equal(SystemSource.FREQUENCY1_INPUT, new ParameterDataConverter().ConvertCalibrationConfigData(source).SystemSource);
        }

        [Fact]
        public async Task SpeedByDistanceIsValidatedThenCountedAndWrittenToInputOne()
        {
            var runner = Calibration("install_item_calibrate 1", 3);
            Assert.Contains(string.Format(LanguageResolver.ValueCannotNotLessThanText, 1), runner.Execute("type inputValue 0"));
            Assert.Contains(string.Format(LanguageResolver.ValueCannotNotMoreThanText, 10000), runner.Execute("type inputValue 20000"));
            Assert.Contains(LanguageResolver.ProvideValueText, runner.Execute("type inputValue x"));
            runner.Execute("type inputValue 100");

            // While pulses are counted the button reads Stop; the success message comes only after
            // Stop is tapped.
            Assert.Contains("calibrateButton Button \"Stop\"", runner.Execute("tap Start"));
            Assert.Contains(string.Format(LanguageResolver.CalibrationSuccessfulText, LanguageResolver.DistanceText), runner.Execute("tap Stop"));
            runner.Execute("button 1");
            // The count is not on the result screen, so after dismissing it the test parses the
            // number after "Distance Pulse Count =" in the console output.
            var pulses = int.Parse(Regex.Match(runner.Execute("tap Show console output"), @"Distance Pulse Count = (\d+)").Groups[1].Value);
            Assert.True(pulses > 0);
            // 100 m an hour a second over the pulses counted between start and stop
            var unit = await Unit(DeviceParameter.FrequencyInput1Configuration);
            // 100 m gives 100 * 3600 = 360000 over the pulse count, in decimal, then scaled by
            // 65535 and truncated by the cast; 1000 pulses would give 360 * 65535 = 23,592,600.
            Assert.Equal((uint)(65535 * (360000m / pulses)), unit.ConversionMultiplier);
        }

        private static Runner Calibration(string calibrateButton, int option)
        {
            var runner = BluetoothTests.OpenAsset("north", "Truck");
            runner.Execute("tap NEXT");
            runner.Execute("tap " + calibrateButton);
            runner.Execute("pick CalibrationSelections " + option);
            return runner;
        }

        /// <summary>
        /// Asks the unit for this one parameter only and decodes it, so the tests see what the unit
        /// holds rather than what the screen shows.
        /// </summary>
        private static async Task<FrequencyInputConfiguration> Unit(DeviceParameter parameter) =>
            new ParameterDataConverter().ConvertFrequencyInputConfig(
                await BluetoothLE.ServiceConnection.GetParameters(new List<DeviceParameter> { parameter }, CancellationToken.None));
    }
}
