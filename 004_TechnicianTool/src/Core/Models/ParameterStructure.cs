/*
 * Builds lookup tables that give, for each device or calibration parameter, the ordered list of
 * fields that make it up, each field as a type, a length and a name read from XML parameter
 * definitions. Every constructor loads an XmlStructure, turns each enum value into a key string
 * through a Util lookup, finds the matching parameter element and converts its Field children
 * through Util's type and length mappings. The parameterless and list constructors fill only
 * ParameterStructureList; the bool constructor fills only CalibrationParameterStructureList, so
 * the other dictionary stays null.
 */
namespace TechnicianTool.Core.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using TechnicianTool.Core.BluetoothEnums;
    using TechnicianTool.Core.Structure;

    /// <summary>
    /// Parameter structure.
    /// </summary>
    public class ParameterStructure
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:TechnicianTool.Core.Models.ParameterStructure"/> class.
        /// </summary>
        public ParameterStructure() 
        {
            // A fresh XmlStructure is created per instance, and each parameter below scans its
            // ParameterElements from the start, so building cost grows with parameters times
            // elements.
            var XmlStructure = new XmlStructure();

            ParameterStructureList = new Dictionary<DeviceParameter, List<Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>>>();
            List<Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>> deviceParamTypleValueList = null;

            // Every value of the DeviceParameter enum gets an entry in the dictionary, whether or
            // not the XML defines it.
            foreach (DeviceParameter item in Enum.GetValues(typeof(DeviceParameter)))
            {
                // A new list per parameter keeps each entry's fields separate; reusing one list
                // would merge fields across keys.
                deviceParamTypleValueList = new List<Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>>();

                string parameterValue = string.Empty;
                Util.DeviceParameterLookup.TryGetValue(item, out parameterValue);

                // Matching takes the element's first attribute, strips every "0x" occurrence and
                // lowercases both sides, so "0x1A2B" matches a lookup value of "1a2b" or "1A2B";
                // an uppercase "0X" prefix is not stripped because Replace runs before ToLower,
                // and only the first matching element is used.
                var element = XmlStructure.ParameterElements.FirstOrDefault(x => x.FirstAttribute.Value.Replace("0x", "").ToLower() == parameterValue.ToLower());

                // With no matching element the parameter still gets an entry, holding a single
                // placeholder field of unsigned 32-bit type named "default", so callers can look
                // up any enum value.
                if (element == null)
                {
                    // Just return what ever the enum value thinks is right if nothing is defined for it in the xml.
                    deviceParamTypleValueList.Add(new Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>(DeviceParameterType.Unsigned, DeviceParameterTypeLenth.ThirtyTwoBit, "default"));
                    ParameterStructureList.Add(item, deviceParamTypleValueList);
                    continue;
                }

                // Descendants finds Field elements at any depth under the parameter element, in
                // document order, so the resulting list keeps the XML field order; an element with
                // no Field children yields an empty list that is still stored.
                var fields = element.Descendants("Field");

                foreach (var element2 in fields)
                {
                    // Attribute names are compared case-insensitively by local name, so "Type",
                    // "TYPE" and a namespaced type attribute all match.
                    var typeAttribute = element2.Attributes().FirstOrDefault(x => x.Name.LocalName.ToLower() == "type");
                    var nameAttribute = element2.Attributes().FirstOrDefault(x => x.Name.LocalName.ToLower() == "name");
                    var lengthAttribute = element2.Attributes().FirstOrDefault(x => x.Name.LocalName.ToLower() == "size");

                    // Only the type attribute is checked here; a missing size is passed as an
                    // empty string to the length mapping, while a missing name surfaces as a null
                    // reference when the tuple is built below.
                    if (typeAttribute == null)
                    {
                        throw new Exception("Field node does not contain a type attribute");
                    }

                    var deviceParameterType = Util.MapXmlAttributeToEnumType(typeAttribute.Value);
                    var deviceParameterLength = Util.MapXmlAttributeToEnumLength(typeAttribute.Value, lengthAttribute != null ? lengthAttribute.Value : string.Empty);

                    // Either mapping returning Undefined aborts the constructor with an exception,
                    // so no half-built instance is returned.
                    if (deviceParameterType == DeviceParameterType.Undefined || deviceParameterLength == DeviceParameterTypeLenth.Undefined)
                    {
                        throw new Exception("Check mapping of type or length...");
                    }

                    deviceParamTypleValueList.Add(new Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>(deviceParameterType, deviceParameterLength, nameAttribute.Value));
                }

                ParameterStructureList.Add(item, deviceParamTypleValueList);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:TechnicianTool.Core.Models.ParameterStructure"/> class.
        /// </summary>
        /// <param name="parameterList">Parameter list.</param>
        public ParameterStructure(List<DeviceParameter> parameterList)
        {
            var XmlStructure = new XmlStructure();
            List<Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>> deviceParamTypleValueList = null;

            ParameterStructureList = new Dictionary<DeviceParameter, List<Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>>>();
            // Only the listed parameters get entries; an empty list leaves the dictionary empty,
            // and a parameter listed twice makes Dictionary.Add throw on its second occurrence.
            foreach (DeviceParameter item in parameterList)
            {
                deviceParamTypleValueList = new List<Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>>();

                string parameterValue = string.Empty;
                Util.DeviceParameterLookup.TryGetValue(item, out parameterValue);
                // Same key matching as the parameterless constructor, searching the same
                // ParameterElements pool.
                var element = XmlStructure.ParameterElements.FirstOrDefault(x => x.FirstAttribute.Value.Replace("0x", "").ToLower() == parameterValue.ToLower());

                if (element == null)
                {
                    // Just return what ever the enum value thinks is right if nothing is defined for it in the xml.
                    deviceParamTypleValueList.Add(new Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>(DeviceParameterType.Unsigned, DeviceParameterTypeLenth.ThirtyTwoBit, "default"));
                    ParameterStructureList.Add(item, deviceParamTypleValueList);
                    continue;
                }

                var fields = element.Descendants("Field");

                foreach (var element2 in fields)
                {
                    var typeAttribute = element2.Attributes().FirstOrDefault(x => x.Name.LocalName.ToLower() == "type");
                    var nameAttribute = element2.Attributes().FirstOrDefault(x => x.Name.LocalName.ToLower() == "name");
                    var lengthAttribute = element2.Attributes().FirstOrDefault(x => x.Name.LocalName.ToLower() == "size");

                    if (typeAttribute == null)
                    {
                        throw new Exception("Field node does not contain a type attribute");
                    }

                    var deviceParameterType = Util.MapXmlAttributeToEnumType(typeAttribute.Value);
                    var deviceParameterLength = Util.MapXmlAttributeToEnumLength(typeAttribute.Value, lengthAttribute != null ? lengthAttribute.Value : string.Empty);

                    if (deviceParameterType == DeviceParameterType.Undefined || deviceParameterLength == DeviceParameterTypeLenth.Undefined)
                    {
                        throw new Exception("Check mapping of type or length...");
                    }

                    deviceParamTypleValueList.Add(new Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>(deviceParameterType, deviceParameterLength, nameAttribute.Value));
                }

                ParameterStructureList.Add(item, deviceParamTypleValueList);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:TechnicianTool.Core.Models.ParameterStructure"/> class.
        /// </summary>
        /// <param name="isCalibration">If set to <c>true</c> is calibration.</param>
        public ParameterStructure(bool isCalibration)
        {
            var XmlStructure = new XmlStructure();

            CalibrationParameterStructureList = new Dictionary<CalibrationParameter, List<Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>>>();
            List<Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>> calibrationParamTypleValueList = null;

            // Calibration parameters take their key strings from CalibrationParameterLookup but
            // are matched against the same ParameterElements as device parameters, so a
            // calibration key equal to a device key resolves to the same XML element.
            foreach (CalibrationParameter item in Enum.GetValues(typeof(CalibrationParameter)))
            {
                calibrationParamTypleValueList = new List<Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>>();

                string parameterValue = string.Empty;
                Util.CalibrationParameterLookup.TryGetValue(item, out parameterValue);

                var element = XmlStructure.ParameterElements.FirstOrDefault(x => x.FirstAttribute.Value.Replace("0x", "").ToLower() == parameterValue.ToLower());

                // Unmatched calibration parameters get the same unsigned 32-bit "default"
                // placeholder as device parameters.
                if (element == null)
                {
                    // Just return what ever the enum value thinks is right if nothing is defined for it in the xml.
                    calibrationParamTypleValueList.Add(new Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>(DeviceParameterType.Unsigned, DeviceParameterTypeLenth.ThirtyTwoBit, "default"));
                    CalibrationParameterStructureList.Add(item, calibrationParamTypleValueList);
                    continue;
                }

                var fields = element.Descendants("Field");

                foreach (var element2 in fields)
                {
                    var typeAttribute = element2.Attributes().FirstOrDefault(x => x.Name.LocalName.ToLower() == "type");
                    var nameAttribute = element2.Attributes().FirstOrDefault(x => x.Name.LocalName.ToLower() == "name");
                    var lengthAttribute = element2.Attributes().FirstOrDefault(x => x.Name.LocalName.ToLower() == "size");

                    if (typeAttribute == null)
                    {
                        throw new Exception("Field node does not contain a type attribute");
                    }

                    var deviceParameterType = Util.MapXmlAttributeToEnumType(typeAttribute.Value);
                    var deviceParameterLength = Util.MapXmlAttributeToEnumLength(typeAttribute.Value, lengthAttribute != null ? lengthAttribute.Value : string.Empty);

                    if (deviceParameterType == DeviceParameterType.Undefined || deviceParameterLength == DeviceParameterTypeLenth.Undefined)
                    {
                        throw new Exception("Check mapping of type or length...");
                    }

                    calibrationParamTypleValueList.Add(new Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>(deviceParameterType, deviceParameterLength, nameAttribute.Value));
                }

                CalibrationParameterStructureList.Add(item, calibrationParamTypleValueList);
            }
        }

        /// <summary>
        /// Set only by the bool constructor; null on instances built by the other two constructors.
        /// </summary>
        public Dictionary<CalibrationParameter, List<Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>>> CalibrationParameterStructureList;
        /// <summary>
        /// Set by the parameterless and list constructors; null on instances built with the bool
        /// constructor.
        /// </summary>
        public Dictionary<DeviceParameter, List<Tuple<DeviceParameterType, DeviceParameterTypeLenth, string>>> ParameterStructureList;
    }
}
