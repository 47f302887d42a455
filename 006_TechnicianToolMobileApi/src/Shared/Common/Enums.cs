/*
 * Defines the enums shared by client and server. They cover numeric data kinds, the two login back
 * ends and the accepted image formats. The rest cover display preferences: consumption, time,
 * date, date separator and measurement system. Most are backed by short; AllowedImageType and
 * DeviceDiagnosisType use the default int.
 */
using System;

namespace TechnicianTool.Mobile.Api.Shared.Common
{
    namespace Enums
    {
        public enum UnitModelDataType : short
        {
            None = 0,
            Int = 1,
            Decimal = 2
        };

        /// <summary>
        /// None is 0, so a default UserType names neither back end.
        /// </summary>
        public enum UserType : short
        {
            None = 0,
            Prirator = 1,
            SalesForce = 2
        }

        /// <summary>
        /// The members have no explicit numbers, so JPEG is 0 and PNG is 1, and reordering them
        /// would change the values.
        /// </summary>
        public enum AllowedImageType
        {
            JPEG,
            PNG
        }

        public enum ConsumptionType : short
        {
            /// <summary>
            /// Unknown is -1 here and in MeasurementType, so default(ConsumptionType) is
            /// DistanceUnitsPerVolumeUnits and a zeroed field reads as a real choice. The time,
            /// date and separator enums use 0 for Unknown instead.
            /// </summary>
            Unknown = -1,
            DistanceUnitsPerVolumeUnits = 0,
            VolumeUnitsPer100DistanceUnits = 1
        }

        public enum TimeFormatType : short 
        { 
            Unknown = 0, 
            Time24Hour = 1, 
            Time12HourLeading = 2,  
            Time12Hour = 3, 
            Time12WithAmPmLeading = 4, 
            Time12WithAmPm = 5 
        }

        public enum DateFormatType : short 
        { 
            Unknown = 0, 
            DateDDMMYYYY = 1, 
            DateDDMMYY = 2, 
            DateMMDDYYYY = 3, 
            DateMMDDYY = 4, 
            DateYYYYMMDD = 5, 
            DateYYMMDD = 6 
        }

        public enum DateSeparatorType : short 
        { 
            Unknown = 0, 
            SepDash = 1, 
            SepForward = 2, 
            SepDot = 3 
        }

        public enum DeviceDiagnosisType
        {
            Api = 0,
            Bluetooth = 1
        }

        public enum MeasurementType : short 
        { 
            Unknown = -1, 
            Metric = 0,
            Imperial = 1,
            USImperial = 2,
            MetricHiRes = 3,
            SemiMetricUsGallons = 4,
            SemiMetricCanada = 5,
            SemiMetricUk = 6
        }
    }
}
