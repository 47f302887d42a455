/*
 * Pairs a DeviceParameter with the list of fields that make it up.
 */
using System.Collections.Generic;
using TechnicianTool.Core.BluetoothEnums;

namespace TechnicianTool.Core.Models.Bluetooth
{
    public class Parameter
    {
        public DeviceParameter Name;
        public List<ParameterField> Fields;
    }
}
