/*
 * Holds enums for Bluetooth device parameters: which value is read or written, its data type and
 * length values, GPS fix and speed-source states, the read or write action, and the calibration
 * modes with the parameters they use.
 */
using System;

namespace TechnicianTool.Core.BluetoothEnums
{
    /// <summary>
    /// Values 0 to 8 are set explicitly and Undefined is -1, so an unset field reads as Default,
    /// not Undefined.
    /// </summary>
    public enum DeviceParameterType
    {
        Default = 0,
        Datetime = 1,
        Signed = 2,
        Unsigned = 3,
        Degree32 = 4,
        Degree16 = 5,
        Bool = 6,
        Binary = 7,
        String = 8,
        Undefined = -1
    };

    /// <summary>
    /// Each member's value equals the number in its name; for example, (int)StringBuffer22 is 22.
    /// Undefined is -1.
    /// </summary>
    public enum DeviceParameterTypeLenth
    {
        StringBuffer65 = 65,
        StringBuffer22 = 22,
        StringBuffer21 = 21,
        SixtyFourBit = 64,
        ThirtyTwoBit = 32,
        SixteenBit = 16,
        EightBit = 8,
        Zero = 0,
        Undefined = -1
    }

    public enum DeviceParameter
    {
        Frequency1,
        Frequency2,
        System_Speed,
        SystemSelectedSpeedSource,
        GPSData,
        FirmwareVersion,
        HarwareVersion,
        MagixBeaconId,
        ExternalBatteryVoltage,
        InternalBatteryVoltage,
        APN,
        MSISDN,
        IMSI,
        IMEI,
        VehicleMode,
        DriverID,
        System_Buzzer_Tone,
        ConfigVersion,
        GSMQuality,
        AnalogValues,
        FrequencyInput1Configuration,
        FrequencyInput2Configuration,
        SystemTime,
        GPSFixStatus,
        System_RPM,
        OdometerAbsoluteSet,
        EngineHoursAbsoluteSet,
        MyNumberOfPulses
    }

    public enum GPSFixStatus
    {
        UNKNOWN,
        NO_LOCK,
        LOCK_2D,
        LOCK_3D,
    }

    public enum SystemSource
    {
        GPS,
        CAN, //J1939
        DTCO,
        FILTERFILE,
        ANALOG_INPUT,
        DERIVED,
        FMSCRIPT,
        NOT_CONNECTED,
        TALSATIX2000,
        FREQUENCY1_INPUT,
        FREQUENCY2_INPUT,
    }

    public enum DeviceActionType
    {
        Read,
        Write,
        None
    }

    public enum CalibrationType
    {APP_DISTANCE,
        APP_RPM,
        APP_SPEED,
        USER_DISTANCE,
        USER_RPM,
    }

    public enum CalibrationDistanceParameter
    {
        Frequency1,
       Frequency2,
    }

    /// <summary>
    /// These members share names and the values 0 to 3 with the first four members of
    /// DeviceParameter, so an int cast maps one onto the other. CalibrationDistanceParameter
    /// matches the first two in the same way.
    /// </summary>
    public enum CalibrationParameter
    {
        Frequency1,
        Frequency2,
        System_Speed,
        SystemSelectedSpeedSource,
    }
}
