/*
 * Converts numeric readings between units of acceleration, fuel consumption, length, speed,
 * temperature, volume and weight, and accepts any listed alias for a unit. The static constructor
 * builds a table of fuel-consumption converter pairs and a dictionary from every lower-cased,
 * trimmed alias to its Unit; after that, nothing in this class changes either one. ConvertValue
 * resolves both names through GetUnit and rejects mismatched measurement types. It then calls the
 * source unit's conversion function: ConvertLinear scales through per-type multipliers,
 * ConvertTemperature applies the Celsius/Fahrenheit formulas, and ConvertFuelConsumption uses a
 * direct converter pair or routes through km/l. GetSpeedUnit separately maps a measurement system
 * to a speed unit name that the dictionary also recognises.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TechnicianTool.Mobile.Api.Shared.Common.Enums;

namespace TechnicianTool.Core.Converters
{
    /// <summary>
    /// All state is built once by the static constructor before first use and is only read
    /// afterwards. If that constructor throws, for example on a repeated alias, the type cannot be
    /// used for the rest of the process.
    /// </summary>
    public static class UnitOfMeasureConverter
    {
        #region Private static fields

        /// <summary>
        /// Maps each normalised alias (lower case, trimmed) to its Unit. Several keys point to one
        /// Unit instance, so "km", "kilometre" and "kilometers" all resolve to the same length
        /// unit.
        /// </summary>
        private static readonly Dictionary<string, Unit> UnitDefinitionsDictionary;
        /// <summary>
        /// Hub unit for two-step fuel conversions: when no direct pair exists,
        /// ConvertFuelConsumption converts the source to this unit and then from it to the target.
        /// It is also the counterpart listed for m/l.
        /// </summary>
        private const string BaseFuelConsumptionUnitName = "km/l";
        /// <summary>
        /// Directed pairs of fuel-consumption unit names, each with a single-argument function.
        /// They are matched by exact, case-sensitive comparison against a unit's first name, not
        /// through the alias dictionary.
        /// </summary>
        private static readonly List<FuelConsumptionConverter> FuelConsumptionConverters;

        #endregion

        #region Class constructor

        /// <summary>
        ///     Static constructor
        /// </summary>
        static UnitOfMeasureConverter()
        {
            #region Set up conversion functions for compound units

            // Reciprocal forms are linked by 100 / x, which is its own inverse, so a chain of
            // 100/x, then k/x, then 100/x serves both directions of a pair. For km/l to gal/100mi,
            // 10 gives 10, then 28.248, then 3.540, and feeding 3.540 back gives 28.25, 10.0, 10.
            // The hourly units have no route to or from km/l, so they convert only where a direct
            // pair is listed here. If a pair were repeated, the first entry would win.
            FuelConsumptionConverters = new List<FuelConsumptionConverter>
            {
                new FuelConsumptionConverter("l/h", "l/h", c => c),
                new FuelConsumptionConverter("gal/h", "gal/h", c => c),
                new FuelConsumptionConverter("gal (US)/h", "gal (US)/h", c => c),

                new FuelConsumptionConverter("l/h", "gal/h", ConvertLitersPerHourToGallonsPerHour),
                new FuelConsumptionConverter("l/h", "gal (US)/h", ConvertLitersPerHourToUsGallonsPerHour),
                new FuelConsumptionConverter("gal/h", "l/h", ConvertGallonsPerHourToLitersPerHour),
                new FuelConsumptionConverter("gal (US)/h", "l/h", ConvertUsGallonsPerHourToLitersPerHour),
                
                new FuelConsumptionConverter("km/l", "km/l", c => c),
                new FuelConsumptionConverter("km/l", "l/100km", VolumePerDistanceToAndFromDistancePer100Volume),
                new FuelConsumptionConverter("l/100km", "km/l", VolumePerDistanceToAndFromDistancePer100Volume),

                new FuelConsumptionConverter("km/l", "m/l", KilometersPerLitresToMetersPerLitres),
                new FuelConsumptionConverter("m/l", "km/l", c => c / 1000),
                
                new FuelConsumptionConverter("km/l", "mpg", c => LitersPer100KilometresToAndFromMilesPerImperialGallon(VolumePerDistanceToAndFromDistancePer100Volume(c))),
                new FuelConsumptionConverter("mpg", "km/l", c => VolumePerDistanceToAndFromDistancePer100Volume(LitersPer100KilometresToAndFromMilesPerImperialGallon(c))),
                
                new FuelConsumptionConverter("km/l", "mpg (US)", c => LitersPer100KilometresToAndFromMilesPerUsGallon(VolumePerDistanceToAndFromDistancePer100Volume(c))),
                new FuelConsumptionConverter("mpg (US)", "km/l", c => VolumePerDistanceToAndFromDistancePer100Volume(LitersPer100KilometresToAndFromMilesPerUsGallon(c))),

                new FuelConsumptionConverter("km/l", "gal/100mi", c => VolumePerDistanceToAndFromDistancePer100Volume(LitersPer100KilometresToAndFromMilesPerImperialGallon(VolumePerDistanceToAndFromDistancePer100Volume(c)))),
                new FuelConsumptionConverter("gal/100mi", "km/l", c => VolumePerDistanceToAndFromDistancePer100Volume(LitersPer100KilometresToAndFromMilesPerImperialGallon(VolumePerDistanceToAndFromDistancePer100Volume(c)))),
                new FuelConsumptionConverter("km/l", "gal (US)/100mi", c => VolumePerDistanceToAndFromDistancePer100Volume(LitersPer100KilometresToAndFromMilesPerUsGallon(VolumePerDistanceToAndFromDistancePer100Volume(c)))),
                new FuelConsumptionConverter("gal (US)/100mi", "km/l", c => VolumePerDistanceToAndFromDistancePer100Volume(LitersPer100KilometresToAndFromMilesPerUsGallon(VolumePerDistanceToAndFromDistancePer100Volume(c)))),

                new FuelConsumptionConverter("km/l", "km/gal", c => LitresPer100KilometresToAndFromKilometresPerImperialGallon(VolumePerDistanceToAndFromDistancePer100Volume(c))),
                new FuelConsumptionConverter("km/gal", "km/l", c => VolumePerDistanceToAndFromDistancePer100Volume(LitresPer100KilometresToAndFromKilometresPerImperialGallon(c))),
                new FuelConsumptionConverter("km/l", "km/gal (US)", c => LitresPer100KilometresToAndFromKilometresPerUsGallon(VolumePerDistanceToAndFromDistancePer100Volume(c))),
                new FuelConsumptionConverter("km/gal (US)", "km/l", c => VolumePerDistanceToAndFromDistancePer100Volume(LitresPer100KilometresToAndFromKilometresPerUsGallon(c))),

                new FuelConsumptionConverter("km/l", "gal/100km", c => VolumePerDistanceToAndFromDistancePer100Volume(LitresPer100KilometresToAndFromKilometresPerImperialGallon(VolumePerDistanceToAndFromDistancePer100Volume(c)))),
                new FuelConsumptionConverter("gal/100km", "km/l", c => VolumePerDistanceToAndFromDistancePer100Volume(LitresPer100KilometresToAndFromKilometresPerImperialGallon(VolumePerDistanceToAndFromDistancePer100Volume(c)))),
                new FuelConsumptionConverter("km/l", "gal (US)/100km", c => VolumePerDistanceToAndFromDistancePer100Volume(LitresPer100KilometresToAndFromKilometresPerUsGallon(VolumePerDistanceToAndFromDistancePer100Volume(c)))),
                new FuelConsumptionConverter("gal (US)/100km", "km/l", c => VolumePerDistanceToAndFromDistancePer100Volume(LitresPer100KilometresToAndFromKilometresPerUsGallon(VolumePerDistanceToAndFromDistancePer100Volume(c)))),

                new FuelConsumptionConverter("km/l", "mi/l", c => KilometersPerLitresToMilesPerLitre(c)),
                new FuelConsumptionConverter("mi/l", "km/l", c => c / 0.62137),
                new FuelConsumptionConverter("l/100km", "l/100mi", c => LitresPerHundredKilometresToLitresPerHundredMiles(c)),
                new FuelConsumptionConverter("l/100mi", "l/100km", c => c / 1.609344),
                new FuelConsumptionConverter("l/100mi", "km/l", c => VolumePerDistanceToAndFromDistancePer100Volume(c / 1.609344)),
                new FuelConsumptionConverter("l/100km", "l/100m", c => LitresPerHundredKilometresToLitresPerMetres(c))
            };

            #endregion

            #region Fill the unit definitions list

            // These membership lists are each passed to several units. ConvertTemperature tests
            // whether a unit's Systems contains Metric, so the list given to a temperature unit
            // decides its conversion direction.
            List<Unit.System> MetricList = new List<Unit.System> { Unit.System.Metric };
            List<Unit.System> ImperialList = new List<Unit.System> { Unit.System.Imperial };
            List<Unit.System> UsList = new List<Unit.System> { Unit.System.US };
            // Used for units the imperial and US systems share, such as the inch, the foot and
            // mph.
            List<Unit.System> MeasurementSystemListIsImperialAndUs = new List<Unit.System> { Unit.System.Imperial, Unit.System.US };

            // Local list used only to fill the dictionary below. Linear units of one type share a
            // base through BaseMultiplier (metres, m/s, m/s², litres and pounds, each at
            // multiplier 1), so any two units of a type convert as value * from / to. Fuel and
            // temperature units carry no multiplier and rely on their own functions. Every unit of
            // a given type gets the same conversion function, which ConvertValue depends on when
            // it calls only the source unit's function.
            List<Unit> UnitDefinitions = new List<Unit>
            {
                new Unit(
                    names: "cm/s/s,cm / s / s,cm/s²,cm / s²,cm/s^2,cm / s^2",
                    systems: MetricList,
                    type: Unit.MeasurementType.Acceleration,
                    counterpartUnits: "mph/s",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 0.01
                ),
                new Unit(
                    names: "m/s/s,m / s / s,m/s²,m/s^2,m / s²,m / s^2",
                    systems: MetricList,
                    type: Unit.MeasurementType.Acceleration,
                    counterpartUnits: "mph/s",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 1
                ),
                new Unit(
                    names: "km/h/s,km/hr/sec,km / h / s,km / hr / sec,kph/s,kph / s",
                    systems: MetricList,
                    type: Unit.MeasurementType.Acceleration,
                    counterpartUnits: "mph/s",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 0.277778
                ),
                new Unit(
                    names: "g,g-force",
                    systems: MetricList,
                    type: Unit.MeasurementType.Acceleration,
                    counterpartUnits: "mph/s",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 9.80665
                ),
                new Unit(
                    names: "mph/s,mph / s,mi/h/s,mi/hr/sec,mi / h / s,mi / hr / sec",
                    systems: MeasurementSystemListIsImperialAndUs,
                    type: Unit.MeasurementType.Acceleration,
                    counterpartUnits: "km/h/s",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 0.44704
                ),
                new Unit(
                    names: "l/h,l / h,litre per hour,liter per hour",
                    systems: MetricList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: "gal/h,gal (US)/h",
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.VolumeUnitsPerDurationUnits
                ),
                new Unit(
                    names: "gal/h,gal / h,gallon per hour,gallons per hour",
                    systems: ImperialList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: "l/h",
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.VolumeUnitsPerDurationUnits
                ),
                new Unit(
                    names: "gal (US)/h,US gal per hour,US gallon per hour,US gallons per hour",
                    systems: UsList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: "l/h",
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.VolumeUnitsPerDurationUnits
                ),
                new Unit(
                    names: "km/l,km / l,kilometres per litre,kilometers per liter",
                    systems: MetricList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: "gal/100mi,mpg,gal (US)/100mi,mpg (US)",
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.DistanceUnitsPerVolumeUnit
                ),
                new Unit(
                    names: "m/l,m / l,metres per litre,meters per liter",
                    systems: MetricList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: BaseFuelConsumptionUnitName,
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.DistanceUnitsPerVolumeUnit
                ),
                new Unit(
                    names: "l/100km,l / 100 km,litres per 100 kilometres,liters per 100 kilometers",
                    systems: MetricList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: "gal/100mi,mpg,gal (US)/100mi,mpg (US)",
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.VolumeUnitsPerHundredDistanceUnits
                ),
                new Unit(
                    names: "l/100mi,l / 100 mi,litres per 100 miles,liters per 100 miles",
                    systems: ImperialList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: "gal/100mi,mpg,gal (US)/100mi,mpg (US)",
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.VolumeUnitsPerHundredDistanceUnits
                ),
                new Unit(
                    names: "l/100m,l / 100 m,litres per 100 metres,liters per 100 meters",
                    systems: MetricList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: "l/100km",
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.VolumeUnitsPerHundredDistanceUnits
                ),
                new Unit(
                    names: "mpg,mpg (imp),imp mpg,mi/gal,mi/gal (imp),mi/imp gal,mi / gal,mi / gal (imp),mi / imp gal,miles per gallon,miles per imperial gallon",
                    systems: ImperialList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: "l/100km,km/l",
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.DistanceUnitsPerVolumeUnit
                ),
                new Unit(
                    names: "gal/100mi,gal / 100 mi,gallons per 100 miles",
                    systems: ImperialList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: "l/100km,km/l",
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.VolumeUnitsPerHundredDistanceUnits
                ),
                new Unit(
                    names: "mpg (US),US mpg,mi/gal (US),mi/US gal,mi / gal (US),mi / US gal,miles per US gallon",
                    systems: UsList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: "l/100km,km/l",
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.DistanceUnitsPerVolumeUnit
                ),
                new Unit(
                    names: "gal (US)/100mi,gal (US) / 100 mi,US gal/100 mi,US gal / 100 mi,US gallons per 100 miles",
                    systems: UsList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: "l/100km,km/l",
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.VolumeUnitsPerHundredDistanceUnits
                ),
                new Unit(
                    names: "mi/l,mi / l,miles per litre,miles per liter",
                    systems: ImperialList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: "mpg,gal (US)/h",
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.DistanceUnitsPerVolumeUnit
                ),
                new Unit(
                    names: "km/gal,km / gal,km/gal (imp),km / gal (imp),km/imp gal,km / imp gal,kilometres per gallon,kilometres per imperial gallon",
                    systems: ImperialList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: "l/100km,km/l",
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.DistanceUnitsPerVolumeUnit
                ),
                new Unit(
                    names: "gal/100km,gal / 100 km, gallons per 100 kilometres",
                    systems: ImperialList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: "l/100km,km/l",
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.VolumeUnitsPerHundredDistanceUnits
                ),
                new Unit(
                    names: "km/gal (US),km / gal (US),km/US gal,km / US gal,kilometres per US gallon",
                    systems: UsList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: "l/100km,km/l",
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.DistanceUnitsPerVolumeUnit
                ),
                new Unit(
                    names: "gal (US)/100km,US gal / 100 km, us gallons per 100 kilometres",
                    systems: UsList,
                    type: Unit.MeasurementType.FuelConsumption,
                    counterpartUnits: "l/100km,km/l",
                    conversionFunction: ConvertFuelConsumption,
                    fuelConsumptionType: Unit.FuelConsumptionType.VolumeUnitsPerHundredDistanceUnits
                ),
                new Unit(
                    names: "mm,millimetre,millimetres,millimeter,millimeters",
                    systems: MetricList,
                    type: Unit.MeasurementType.Length,
                    counterpartUnits: "in",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 0.001
                ),
                new Unit(
                    names: "cm,centimetre,centimetres,centimeter,centimeters",
                    systems: MetricList,
                    type: Unit.MeasurementType.Length,
                    counterpartUnits: "in",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 0.01
                ),
                new Unit(
                    names: "m,metre,metres,meter,meters",
                    systems: MetricList,
                    type: Unit.MeasurementType.Length,
                    counterpartUnits: "ft",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 1
                ),
                new Unit(
                    names: "km,kilometre,kilometres,kilometer,kilometers",
                    systems: MetricList,
                    type: Unit.MeasurementType.Length,
                    counterpartUnits: "mi",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 1000
                ),
                new Unit(
                    names: "in,\",inch,inches",
                    systems: MeasurementSystemListIsImperialAndUs,
                    type: Unit.MeasurementType.Length,
                    counterpartUnits: "mm",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 0.0254
                ),
                new Unit(
                    names: "ft,',foot,feet",
                    systems: MeasurementSystemListIsImperialAndUs,
                    type: Unit.MeasurementType.Length,
                    counterpartUnits: "m",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 0.3048
                ),
                new Unit(
                    names: "yd,yard,yards",
                    systems: MeasurementSystemListIsImperialAndUs,
                    type: Unit.MeasurementType.Length,
                    counterpartUnits: "m",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 0.9144
                ),
                new Unit(
                    names: "mi,mile,miles",
                    systems: MeasurementSystemListIsImperialAndUs,
                    type: Unit.MeasurementType.Length,
                    counterpartUnits: "km",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 1609.34
                ),
                new Unit(
                    names: "cm/s,cm / s,cm/sec,cm / sec,centimetres per second,centimeters per second",
                    systems: MetricList,
                    type: Unit.MeasurementType.Speed,
                    counterpartUnits: "mph",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 0.01
                ),
                new Unit(
                    names: "m/s,m / s,m/sec,m / sec,metres per second,meters per second",
                    systems: MetricList,
                    type: Unit.MeasurementType.Speed,
                    counterpartUnits: "mph",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 1
                ),
                new Unit(
                    names: "m/min,m / min,metres per minute,meters per minute",
                    systems: MetricList,
                    type: Unit.MeasurementType.Speed,
                    counterpartUnits: "mph",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 0.0166666667
                ),
                new Unit(
                    names: "km/h,km/hr,km / h,km / hr,kph,kilometres per hour,kilometers per hour",
                    systems: MetricList,
                    type: Unit.MeasurementType.Speed,
                    counterpartUnits: "mph",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 0.277778
                ),
                new Unit(
                    names: "ft/s,ft / s,ft/sec,ft / sec,feet per second",
                    systems: MeasurementSystemListIsImperialAndUs,
                    type: Unit.MeasurementType.Speed,
                    counterpartUnits: "km/h",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 0.3048
                ),
                new Unit(
                    names: "mph,mi/h,mi/hr,mi / h,mi / hr,miles per hour",
                    systems: MeasurementSystemListIsImperialAndUs,
                    type: Unit.MeasurementType.Speed,
                    counterpartUnits: "km/h",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 0.44704
                ),
                new Unit(
                    names: "°C,deg c,degrees c,degrees celcius",
                    systems: MetricList,
                    type: Unit.MeasurementType.Temperature,
                    counterpartUnits: "°F",
                    conversionFunction: ConvertTemperature
                ),
                new Unit(
                    names: "°F,deg f,degrees f,degrees farenheit",
                    systems: MeasurementSystemListIsImperialAndUs,
                    type: Unit.MeasurementType.Temperature,
                    counterpartUnits: "°C",
                    conversionFunction: ConvertTemperature
                ),
                new Unit(
                    names: "ml,millilitre,millilitres,milliliter,milliliters",
                    systems: MetricList,
                    type: Unit.MeasurementType.Volume,
                    counterpartUnits: "gal,gal (US)",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 0.001
                ),
                new Unit(
                    names: "l,litre,litres,liter,liters",
                    systems: MetricList,
                    type: Unit.MeasurementType.Volume,
                    counterpartUnits: "gal,gal (US)",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 1
                ),
                new Unit(
                    names: "gal,gal (imp),imp gal,gallon,gallons,imperial gallon,imperial gallons",
                    systems: ImperialList,
                    type: Unit.MeasurementType.Volume,
                    counterpartUnits: "l",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 4.54609
                ),
                new Unit(
                    names: "gal (US),US gal,US gallon,US gallons",
                    systems: UsList,
                    type: Unit.MeasurementType.Volume,
                    counterpartUnits: "l",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 3.78541
                ),
                new Unit(
                    names: "kg,kgs",
                    systems: MetricList,
                    type: Unit.MeasurementType.Weight,
                    counterpartUnits: "lb",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 2.20462
                ),
                new Unit(
                    names: "lb, lbs",
                    systems: MeasurementSystemListIsImperialAndUs,
                    type: Unit.MeasurementType.Weight,
                    counterpartUnits: "kg",
                    conversionFunction: ConvertLinear,
                    baseMultiplier: 1
                )
            };

            // Filled only after every definition exists, so all aliases are registered before any
            // public method can run.
            UnitDefinitionsDictionary = new Dictionary<string, Unit>();
            foreach (var currentUnitDefinition in UnitDefinitions)
            {
                foreach (var currentUnitDefinitionName in currentUnitDefinition.Names)
                {
                    // Keys are normalised the same way GetUnit normalises its input, so lookups
                    // ignore case and surrounding spaces; "KM " finds the km unit. Dictionary.Add
                    // throws on a repeated key, so an alias listed twice, after lowering and
                    // trimming, makes the static constructor fail.
                    UnitDefinitionsDictionary.Add(currentUnitDefinitionName.ToLower().Trim(), currentUnitDefinition);
                }
            }

            #endregion
        }

        #endregion

        #region Public static methods

        /// <summary>
        ///     Converts the given unit to the specified unit type
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="fromUnitName">Unit converting from</param>
        /// <param name="toUnitName">Unit converting to</param>
        /// <param name="precision">Optional number of decimal places to round to; not rounded when unspecified</param>
        /// <returns></returns>
        public static double ConvertValue(double value, string fromUnitName, string toUnitName, byte? precision = null)
        {
            // If the units are the same, just return the value immediately
            if (fromUnitName == toUnitName)
            {
                // Identical names are compared exactly and case-sensitively, and they skip lookup
                // entirely. Even an unregistered name, or null for both, returns the value
                // unchanged apart from optional rounding.
                return precision == null ? value : Math.Round(value, (int)precision);
            }

            // Each lookup throws ArgumentException for an unregistered name, so an unknown source
            // is reported before the target is checked.
            var fromUnit = GetUnit(fromUnitName);
            var toUnit = GetUnit(toUnitName);

            // Two different spellings can resolve to the same Unit. When the two units' ToString
            // texts match, the value is returned without calling any conversion function.
            if (fromUnit.ToString() == toUnit.ToString())
            {
                return value;
            }

            // This check must run before dispatch; it throws for a pair such as km to km/h.
            // Because each measurement type uses a single conversion function, passing the check
            // means the source unit's function can also handle the target.
            CheckTypesCompatible(fromUnit, toUnit);

            // Invoke the conversion function we defined during construction for the unit that converts from
            return fromUnit.ConversionFunction(value, fromUnit, toUnit, precision);
        }

        #endregion

        #region Private static methods

        /// <summary>
        ///     Convert linear
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fromUnit"></param>
        /// <param name="toUnit"></param>
        /// <param name="precision">Optional number of decimal places to round to; not rounded when unspecified</param>
        /// <returns></returns>
        private static double ConvertLinear(double value, Unit fromUnit, Unit toUnit, byte? precision = null)
        {
            // Stops units without a multiplier, such as fuel and temperature units, from being
            // scaled here.
            if (fromUnit.BaseMultiplier == null)
            {
                throw new ArgumentException("Cannot convert from " + fromUnit + " using a linear conversion function");
            }

            if (toUnit.BaseMultiplier == null)
            {
                throw new ArgumentException("Cannot convert to " + fromUnit + " using a linear conversion function");
            }

            // Scales into the type's base and back out. For example, 5 km to mi is 5 * 1000 /
            // 1609.34 ≈ 3.107, and 100 km/h to mph is 100 * 0.277778 / 0.44704 ≈ 62.14.
            double result = value * (double)fromUnit.BaseMultiplier / (double)toUnit.BaseMultiplier;

            // Precision is cast to int for Math.Round, which accepts 0 to 15 digits and throws
            // ArgumentOutOfRangeException above that. By default, midpoints round to even.
            return precision == null ? result : Math.Round(result, (int)precision);
        }

        /// <summary>
        ///     Gets the unit
        /// </summary>
        /// <param name="unitName">Name of the unit</param>
        /// <returns></returns>
        private static Unit GetUnit(string unitName)
        {
            // Normalises with ToLower and Trim to match the dictionary keys. A null name throws
            // NullReferenceException here rather than ArgumentException.
            if (!UnitDefinitionsDictionary.TryGetValue(unitName.ToLower().Trim(), out Unit unit))
            {
                // The message shows the name as the caller passed it, before normalisation.
                throw new ArgumentException("Conversion from " + unitName + " is not supported");
            }
            return unit;
        }

        /// <summary>
        ///     Checks the unit types compatible.
        /// </summary>
        ///  <param name="fromUnit">Unit converting from</param>
        ///  <param name="toUnit">Unit converting to</param>
        private static void CheckTypesCompatible(Unit fromUnit, Unit toUnit)
        {
            // Compares Unit.MeasurementType only, so units of one type from different systems,
            // such as km and mi, pass.
            if (fromUnit.Type != toUnit.Type)
            {
                throw new ArgumentException("Cannot convert from " + fromUnit + " to " + toUnit
                    + " because the specified units are of different types (" + fromUnit.Type + " and " + toUnit.Type
                    + ")");
            }
        }

        /// <summary>Gets the speed unit for the given measurement type</summary>
        /// <returns>string</returns>
        public static string GetSpeedUnit(MeasurementType measurementType)
        {
            // Every branch of the switch below, including the default, assigns a value, so this
            // initial value is never returned.
            var speedUnit = string.Empty;

            switch (measurementType)
            {
                // Unknown shares mph with the imperial and US systems, while unknown enum values fall
                // through to km/h.
                case MeasurementType.USImperial:
                case MeasurementType.Imperial:
                case MeasurementType.Unknown:
                    speedUnit = "mph";
                    break;
                // The high-resolution metric setting uses metres per minute rather than km/h.
                case MeasurementType.MetricHiRes:
                    speedUnit = "m/min";
                    break;
                case MeasurementType.Metric:
                default:
                    speedUnit = "km/h";
                    break;
            }

            // Each possible result ("mph", "m/min" or "km/h") is a registered speed alias, so it
            // can be passed straight to ConvertValue.
            return speedUnit;
        }

        /// <summary>
        /// Direct multiplier for the l/h to gal/h pair: 10 l/h becomes 10 * 0.2199692 ≈ 2.1997
        /// gal/h.
        /// </summary>
        private static double ConvertLitersPerHourToGallonsPerHour(double value)
        {
            return 0.21996920000000003 * value;
        }

        /// <summary>
        /// 10 l/h gives about 2.6417 US gal/h.
        /// </summary>
        private static double ConvertLitersPerHourToUsGallonsPerHour(double value)
        {
            return 0.264172052358 * value;
        }

        /// <summary>
        /// Used for the gal/h to l/h pair: 2 gal/h gives about 9.092 l/h.
        /// </summary>
        private static double ConvertGallonsPerHourToLitersPerHour(double value)
        {
            return 4.546091 * value;
        }

        /// <summary>
        /// 2 US gal/h gives about 7.5708 l/h.
        /// </summary>
        private static double ConvertUsGallonsPerHourToLitersPerHour(double value)
        {
            return 3.785411 * value;
        }

        /// <summary>
        /// Turns distance per volume into volume per 100 distance and back, because 100 / (100 / x)
        /// = x. For example, 20 km/l becomes 5 l/100km, and 5 becomes 20 again. A zero input gives
        /// infinity rather than an exception, since the division is on doubles.
        /// </summary>
        private static double VolumePerDistanceToAndFromDistancePer100Volume(double value)
        {
            return 100 / value;
        }

        /// <summary>
        /// Has the same reciprocal k / x shape, so one method serves both directions: 8 l/100km
        /// gives about 29.40 US mpg, and 29.40 gives back about 8.
        /// </summary>
        private static double LitersPer100KilometresToAndFromMilesPerUsGallon(double value)
        {
            return 235.2145833 / value;
        }

        /// <summary>
        /// 2.5 km/l gives 2500 m/l; the table's m/l to km/l pair divides by 1000 to reverse it.
        /// </summary>
        private static double KilometersPerLitresToMetersPerLitres(double value)
        {
            return value * 1000;
        }

        /// <summary>
        /// Same reciprocal shape as the US variant: 8 l/100km gives about 35.31 imperial mpg, and
        /// 35.31 gives back about 8.
        /// </summary>
        private static double LitersPer100KilometresToAndFromMilesPerImperialGallon(double value)
        {
            return 282.4809363 / value;
        }

        /// <summary>
        /// 10 l/100km gives 45.4609 km/gal, and 45.4609 gives back 10.
        /// </summary>
        private static double LitresPer100KilometresToAndFromKilometresPerImperialGallon(double value)
        {
            return 454.609 / value;
        }

        /// <summary>
        /// 10 l/100km gives about 37.854 km/US gal, and the reverse direction uses the same
        /// division.
        /// </summary>
        private static double LitresPer100KilometresToAndFromKilometresPerUsGallon(double value)
        {
            return 378.5411784d / value;
        }

        /// <summary>
        /// 10 km/l gives 6.2137 mi/l; the table reverses this by dividing by 0.62137.
        /// </summary>
        private static double KilometersPerLitresToMilesPerLitre(double value)
        {
            return value * 0.62137;
        }

        /// <summary>
        /// 5 l/100km gives about 8.047 l/100mi; the table's l/100mi entries divide by 1.609344 to
        /// undo it.
        /// </summary>
        private static double LitresPerHundredKilometresToLitresPerHundredMiles(double value)
        {
            return value * 1.609344;
        }

        /// <summary>
        /// Divides by 1000 for the l/100km to l/100m pair, so 8 gives 0.008.
        /// </summary>
        private static double LitresPerHundredKilometresToLitresPerMetres(double value)
        {
            return value / 1000;
        }

        private static double ConvertTemperature(double value, Unit fromUnit, Unit toUnit, byte? precision = null)
        {
            // The direction comes only from the source unit, and the target unit is not consulted.
            // A Metric source is treated as Celsius and converted to Fahrenheit (100 gives 212);
            // any other source is treated as Fahrenheit and converted to Celsius (212 gives 100).
            var result = fromUnit.Systems.Contains(Unit.System.Metric) ? value * 9 / 5 + 32 : (value - 32) * 5 / 9;
            return precision == null ? result : Math.Round(result, (int)precision);
        }

        /// <summary>
        /// Looks up both units by their first name (Names[0]) in the converter table, comparing
        /// case-sensitively. Aliases never reach this lookup, so each fuel unit's first name must
        /// match a table entry exactly. A direct pair is used when one exists; otherwise the value
        /// goes through km/l in two steps.
        /// </summary>
        private static double ConvertFuelConsumption(double value, Unit fromUnit, Unit toUnit, byte? precision = null)
        {
            double result;

            // check to see if an exact conversion function between the from and to units exists
            var exactConverter = FuelConsumptionConverters.FirstOrDefault(c =>
                c.FromUnitName == fromUnit.Names[0] && c.ToUnitName == toUnit.Names[0]);

            // When there is no direct pair, the code tries source to km/l followed by km/l to
            // target. For 30 mpg to l/100km, mpg to km/l gives 100 / (282.4809363 / 30) ≈ 10.62,
            // then 100 / 10.62 ≈ 9.416.
            if (exactConverter == null)
            {
                // no from->to conversion exists, but is there a conversion from both of these units
                // to the base unit we can go through in a two step conversion?

                var fromConverter = FuelConsumptionConverters.FirstOrDefault(c =>
                    c.FromUnitName == fromUnit.Names[0] && c.ToUnitName == BaseFuelConsumptionUnitName);

                // Looked up independently of the source half, and both halves must exist. For
                // example, l/100km to mpg uses l/100km to km/l followed by km/l to mpg.
                var toConverter = FuelConsumptionConverters.FirstOrDefault(c =>
                    c.FromUnitName == BaseFuelConsumptionUnitName && c.ToUnitName == toUnit.Names[0]);

                // Throws a plain Exception rather than the ArgumentException used elsewhere, so
                // callers that catch only ArgumentException will not see this failure.
                if (fromConverter == null || toConverter == null)
                {
                    throw new Exception(
                        $"Cannot convert from {fromUnit} to {toUnit} because the required conversion functions are not defined!");
                }

                // The inner call converts to km/l and the outer call converts from km/l to the
                // target. Rounding happens once, after both steps, so the intermediate value keeps
                // full precision.
                result = toConverter.ConversionFunction(fromConverter.ConversionFunction(value));

                return precision == null ? result : Math.Round(result, (int)precision);
            }

            // A direct pair takes priority even when a two-step route also exists, and the first
            // matching entry in the table is the one applied.
            result = exactConverter.ConversionFunction(value);
            return precision == null ? result : Math.Round(result, (int)precision);
        }

        #endregion

        #region Private class

        /// <summary>
        /// Holds one directed pair of fuel unit names and the function between them. Instances are
        /// created only in the static constructor's table.
        /// </summary>
        private class FuelConsumptionConverter
        {
            #region Constructor

            public FuelConsumptionConverter(string fromUnitName, string toUnitname,
                Func<double, double> conversionFunction)
            {
                FromUnitName = fromUnitName;
                ToUnitName = toUnitname;
                ConversionFunction = conversionFunction;
            }

            #endregion

            #region Public properties

            /// <summary>
            /// Compared with Unit.Names[0] by ordinal string equality, so spelling and case must
            /// match the unit's first name exactly.
            /// </summary>
            public string FromUnitName { get; set; }
            public string ToUnitName { get; set; }
            /// <summary>
            /// Takes and returns a bare double; rounding is applied afterwards by
            /// ConvertFuelConsumption, not here.
            /// </summary>
            public Func<double, double> ConversionFunction { get; set; }

            #endregion
        }

        #endregion
    }
}
