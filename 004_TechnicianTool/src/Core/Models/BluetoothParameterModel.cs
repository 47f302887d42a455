/*
 * Pairs one device parameter with a processed flag and its parsed items; the fields are public and
 * start as false and null.
 */
using MobileUnitConfig.Entities;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;
using TechnicianTool.Core.BluetoothEnums;

namespace TechnicianTool.Core.Models
{
    public class BluetoothParameterModel
    {
        public DeviceParameter ParameterEntity;
        public bool IsProcessed;
        public List<ParameterItem> ParameterItems;
    }
}
