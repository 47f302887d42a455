/*
 * Pairs a device parameter with a flag for whether it has been displayed.
 */
using TechnicianTool.Core.BluetoothEnums;

namespace TechnicianTool.Core.Models
{
    public class ParameterToDisplayModel
    {
        public DeviceParameter DeviceParameterToDisplay;

        public bool HasBeenDisplayed;
    }
}
