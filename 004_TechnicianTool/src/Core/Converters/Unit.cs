using System;
using System.Collections.Generic;

namespace TechnicianTool.Core.Converters
{
    /// <summary>
    /// One unit of measure as UnitOfMeasureConverter defines it: its aliases, the measurement
    /// systems it belongs to, its kind, and the function that converts from it.
    /// </summary>
    public class Unit
    {
        public enum System
        {
            Metric,
            Imperial,
            US
        }

        public enum MeasurementType
        {
            Acceleration,
            FuelConsumption,
            Length,
            Speed,
            Temperature,
            Volume,
            Weight
        }

        public enum FuelConsumptionType
        {
            VolumeUnitsPerDurationUnits,
            DistanceUnitsPerVolumeUnit,
            VolumeUnitsPerHundredDistanceUnits
        }

        /// <summary>
        /// names is a comma separated list; the first name is the unit's own name. The counterpart
        /// units and the fuel consumption type describe the unit and play no part in conversion.
        /// </summary>
        public Unit(string names, List<System> systems, MeasurementType type, string counterpartUnits,
            Func<double, Unit, Unit, byte?, double> conversionFunction, double? baseMultiplier = null,
            FuelConsumptionType? fuelConsumptionType = null)
        {
            Names = names.Split(',');
            Systems = systems;
            Type = type;
            ConversionFunction = conversionFunction;
            BaseMultiplier = baseMultiplier;
        }

        public string[] Names { get; }
        public List<System> Systems { get; }
        public MeasurementType Type { get; }
        public Func<double, Unit, Unit, byte?, double> ConversionFunction { get; }
        public double? BaseMultiplier { get; }

        public override string ToString()
        {
            return Names[0];
        }
    }
}
