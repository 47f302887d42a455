/*
 * Enumerations shared across the API for device diagnosis, IMEI assignment, configuration and
 * firmware state, value types, unit and date/time display settings and image formats. Enums marked
 * with StringEnumConverter travel in JSON as their EnumMember text, which here always matches the
 * member name, so renaming a member or its EnumMember value changes what is sent. The other enums
 * use Newtonsoft's default numeric form, so their numbers are what is sent. Several enums set a
 * smaller underlying type, byte or short, which limits the values they can hold.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TechnicianTool.Mobile.Api.Common
{
    namespace Enums
    {
        /// <summary>
        /// Serialized as "Api" or "Bluetooth" rather than 0 or 1.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum DeviceDiagnosisType
        {
            [EnumMember(Value = "Api")] Api = 0,
            [EnumMember(Value = "Bluetooth")] Bluetooth = 1
        }

        /// <summary>
        /// Success and the two Updated members are the good outcomes; NotDefined is the catch-all
        /// for any result not listed here.
        /// </summary>
        public enum AssignImeiStatus
        {
            /// <summary>
            /// Every member is numbered by hand, so reordering them keeps the stored integers.
            /// MobileUnitNotFound is 11 here but 3 in FailReason, so a cast between the two enums
            /// does not keep the meaning.
            /// </summary>
            Success = 0,
            RequestCompileUploadFailed = 1,
            AssetNotExist = 2,
            ImeiAlreadyInUse = 3,
            AssetAlreadyAssignedIMEI = 4,
            Unauthorised = 5,
            NotDefined = 6,
            /// <summary>
            /// The outcomes the IMEI assignment screen tells apart: NotSet before an answer, the two
            /// updates that succeed, and the three refusals.
            /// </summary>
            NotSet = 7,
            UpdatedServerOnly = 8,
            UpdatedDeviceImeiAndServer = 9,
            AlreadyBoundToSameServerUnit = 10,
            MobileUnitNotFound = 11,
            AlreadyAssociatedToAnotherMobileUnit = 12
        }

        /// <summary>
        /// Backed by byte, and the fifteen statuses 0 to 14 are numbered by hand, so each stored
        /// status keeps its value if members are reordered.
        /// </summary>
        public enum ConfigurationStatus : byte
        {
            NotCommissioned = 0,
            ConfigurationChanged = 1,
            CompileRequested = 2,
            Compiling = 3,
            CompileFailed = 4,
            ReadyForUpload = 5,
            UploadRequested = 6,
            UploadingConfiguration = 7,
            UploadSuccess = 8,
            UploadFailed = 9,
            PlugGenerated = 10,
            ConfigurationAccepted = 11,
            ConfigurationRejected = 12,
            UnitRollback = 13,
            ConfigurationWarning = 14
        }

        /// <summary>
        /// Names the value type of a setting, one byte per code, from Byte = 0 to String = 12.
        /// </summary>
        public enum CommonClassType : byte
        {
            Byte = 0,
            Short = 1,
            UShort = 2,
            Int = 3,
            UInt = 4,
            Double = 5,
            Decimal = 6,
            Float = 7,
            Long = 8,
            ULong = 9,
            TimeSpan = 10,
            DateTime = 11,
            String = 12
        }

        /// <summary>
        /// Only FMUnknown has an explicit value and each later member counts up from it, so
        /// FM200Plus is 0, TalsaTix2310i is 6 and ROVIIV is 19. Inserting a member in the middle
        /// renumbers every member after it.
        /// </summary>
        public enum FirmwareType : short
        {
            FMUnknown = -1,
            FM200Plus,
            FMTerminal,
            FM3xBASDDR,
            FMCANDDMs,
            FMJ1708DDMs,
            FMHOSDBDDM,
            TalsaTix2310i,
            FM3D,
            ROVI,
            ROVIII,
            TABSBEACONFW,
            TABSPBSFW,
            TABSCOMMANDS,
            TABSSETTINGS,
            TABSLIST,
            TalsaTix4000,
            TalsaTix6000,
            TalsaTix2000,
            ROVIIII,
            ROVIIV
        }

        /// <summary>
        /// Specifies the type of data, as sent from Server.  This changes the way it is displayed/entered.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum UnitModelDataType : short
        {
            /// <summary>
            /// The JSON carries "None", "Int" or "Decimal", and None = 0 is also the value of a
            /// field that was never set.
            /// </summary>
            [EnumMember(Value = "None")] None = 0,
            [EnumMember(Value = "Int")] Int = 1,
            [EnumMember(Value = "Decimal")] Decimal = 2
        }

        public enum FailReason
        {
            /// <summary>
            /// Success is 0, so a default FailReason reads as Success.
            /// </summary>
            Success = 0,
            UnsupportedCommandType = 1,
            UnsupportedDeviceType = 2,
            MobileUnitNotFound = 3,
            ConfigNotLoaded = 4,
            CommandNotYetApplied = 5
        }

        /// <summary>
        /// Specifies the mobile device types that are allowed to have a configuration sent to.
        /// </summary>
        public enum MobileDeviceType : short
        {
            /// <summary>
            /// Only Unknown = 0 is explicit and the rest count up by one, so PHONE is 7.
            /// TalsaTix2000 is 2 here but 17 in FirmwareType, so a cast between the two does not
            /// keep the meaning.
            /// </summary>
            Unknown = 0,
            FM,
            TalsaTix2000,
            MESA,
            DME,
            TDI,
            TELTONIKA,
            PHONE
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum MeasurementType : short
        {
            /// <summary>
            /// Unknown is -1, so an unset MeasurementType field holds 0, which is Metric, not
            /// Unknown. ConsumptionType behaves the same way: its 0 is DistanceUnitsPerVolumeUnits.
            /// </summary>
            [EnumMember(Value = "Unknown")] Unknown = -1,
            [EnumMember(Value = "Metric")] Metric = 0,
            [EnumMember(Value = "Imperial")] Imperial = 1,
            [EnumMember(Value = "USImperial")] USImperial = 2,
            [EnumMember(Value = "MetricHiRes")] MetricHiRes = 3,
            [EnumMember(Value = "SemiMetricUsGallons")] SemiMetricUsGallons = 4,
            [EnumMember(Value = "SemiMetricCanada")] SemiMetricCanada = 5,
            [EnumMember(Value = "SemiMetricUk")] SemiMetricUk = 6,
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum ConsumptionType : short
        {
            [EnumMember(Value = "Unknown")] Unknown = -1,
            [EnumMember(Value = "DistanceUnitsPerVolumeUnits")] DistanceUnitsPerVolumeUnits = 0,
            [EnumMember(Value = "VolumeUnitsPer100DistanceUnits")] VolumeUnitsPer100DistanceUnits = 1
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum DateFormatType : short
        {
            /// <summary>
            /// Here Unknown is 0, so an unset DateFormatType, DateSeparatorType or TimeFormatType
            /// reads as Unknown, unlike MeasurementType.
            /// </summary>
            [EnumMember(Value = "Unknown")] Unknown = 0,
            [EnumMember(Value = "DateDDMMYYYY")] DateDDMMYYYY = 1,
            [EnumMember(Value = "DateDDMMYY")] DateDDMMYY = 2,
            [EnumMember(Value = "DateMMDDYYYY")] DateMMDDYYYY = 3,
            [EnumMember(Value = "DateMMDDYY")] DateMMDDYY = 4,
            [EnumMember(Value = "DateYYYYMMDD")] DateYYYYMMDD = 5,
            [EnumMember(Value = "DateYYMMDD")] DateYYMMDD = 6,
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum DateSeparatorType : short
        {
            [EnumMember(Value = "Unknown")] Unknown = 0,
            [EnumMember(Value = "SepDash")] SepDash = 1,
            [EnumMember(Value = "SepForward")] SepForward = 2,
            [EnumMember(Value = "SepDot")] SepDot = 3,
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum TimeFormatType : short
        {
            [EnumMember(Value = "Unknown")] Unknown = 0,
            [EnumMember(Value = "Time24Hour")] Time24Hour = 1,
            [EnumMember(Value = "Time12HourLeading")] Time12HourLeading = 2,
            [EnumMember(Value = "Time12Hour")] Time12Hour = 3,
            [EnumMember(Value = "Time12WithAmPmLeading")] Time12WithAmPmLeading = 4,
            [EnumMember(Value = "Time12WithAmPm")] Time12WithAmPm = 5,
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum AllowedImageType
        {
            /// <summary>
            /// No underlying type is given, so this enum is int-backed, and the JSON text is "JPEG"
            /// or "PNG".
            /// </summary>
            [EnumMember(Value = "JPEG")] JPEG = 0,
            [EnumMember(Value = "PNG")] PNG = 1,
        }
    }
}
