namespace MobileUnitConfig.Settings
{
    /// <summary>
    /// The settings for the calibration methods.
    /// </summary>
    public class CalibrationSettings
    {
        /// <summary>
        /// The time in milliseconds that GetIgnCalibrationSamples and 
        /// GetFreqCalibrationSamples wait for a new sample
        /// </summary>
        public const int SAMPLE_CALIBRATION_RUN_TIME = 10000;

        /// <summary>
        /// When doing a calibration, this is how many attempts to retry (5 times)
        /// </summary>
        public const int ALLOWED_RECALIBRATE_COUNT = 5;

        /// <summary>
        /// When doing a calibration, this is the percentage of spikes allowed before failing (10%)
        /// </summary>
        public const int ALLOWED_SPIKES_PERCENTAGE = 10;

        /// <summary>
        /// Spikes allowed deviation percentage (10%)
        /// </summary>
        public const int ALLOWED_SPIKE_DEVIATION_PERCENTAGE  = 10;

        #region Manual Calibration ( Frequency )

        /// <summary>
        /// The frequency distance measured in millimeters (mm) and the default value is 1000mm
        /// </summary>
        public const int MANUAL_CALIBRATION_DISTANCE_DEFAULT = 1000;

        /// <summary>
        /// The frequency distance measured in millimeters (mm) and the minimum value is 10mm
        /// </summary>
        public const int MANUAL_CALIBRATION_DISTANCE_MIN = 10;

        /// <summary>
        /// The frequency distance measured in millimeters (mm) and the maximum value is 35000mm
        /// </summary>
        public const int MANUAL_CALIBRATION_DISTANCE_MAX = 35000;

        /// <summary>
        /// The frequency RPM distance measured in millimeters (mm) and the default value is 1000mm
        /// </summary>
        public const int MANUAL_CALIBRATION_RPM_DEFAULT = 1000;

        /// <summary>
        /// The frequency RPM distance measured in millimeters (mm) and the minimum value is 10mm
        /// </summary>
        public const int MANUAL_CALIBRATION_RPM_MIN = 10;

        /// <summary>
        /// The frequency RPM distance measured in millimeters (mm) and the maximum value is 35000mm
        /// </summary>
        public const int MANUAL_CALIBRATION_RPM_MAX = 35000;

        #endregion

        #region Automatic Calibration ( Ignition Distance )

        /// <summary>
        /// The Ignition pulse distance measured in millimeters (mm) and the default value is 100mm
        /// </summary>
        public const uint AUTO_CALIBRATION_DISTANCE_DEFAULT = 100;

        /// <summary>
        /// The Ignition pulse distance measured in millimeters (mm) and the maximum value is 10000mm
        /// </summary>
        public const uint AUTO_CALIBRATION_DISTANCE_MAX = 10000;

        /// <summary>
        /// The Ignition pulse distance measured in millimeters (mm) and the minimum value is 1mm
        /// </summary>
        public const uint AUTO_CALIBRATION_DISTANCE_MIN = 1;

        #endregion

        #region Automatic Calibration ( Ignition RPM )

        /// <summary>
        /// The RPM consumed by the auto RPM calibration procedure. If the current RPM is below 1000, 1000 rpm
        /// is imposed if the engine is running.
        /// </summary>
        public const int AUTO_CALIBRATION_RPM_DEFAULT = 1000;

        /// <summary>
        /// The ignition maximum RPM allowed measured in millimeters (mm) and the maximum value is 10000mm
        /// </summary>
        public const int AUTO_CALIBRATION_RPM_MAX = 10000;

        /// <summary>
        /// The ignition minimum RPM allowed measured in millimeters (mm) and the minimum value is 1mm
        /// This is used as a fall-back in the case when IC reports the engine running by RPM cannot be
        /// imposed by procedureConfig
        /// </summary>
        public const int AUTO_CALIBRATION_RPM_MIN = 1;

        #endregion

        /// <summary>
        /// The seconds in an hour
        /// </summary>
        public const int SECONDS_IN_HOUR = 3600;

        /// <summary>
        /// The seconds in a minute (60)
        /// </summary>
        public const int SECONDS_IN_MINUTE = 60;
    }
}
