/*
 * Defines plain data classes for an inventory device. InventoryDevice pairs one InventoryUnit with
 * a list of InventoryItem entries. No constructor creates that list, so Items stays null until
 * assigned. Quantity starts at 0 and all string fields start at null.
 */
using System.Collections.Generic;

namespace TechnicianTool.Common
{
    public class InventoryDevice
    {
        public InventoryDevice()
        { }

        public InventoryUnit            Device { get; set; }

        public List<InventoryItem>      Items { get; set; }
    }

    public class InventoryUnit
    {
        public InventoryUnit()
        { }

        public string Id            { get; set; }

        public string UnitType      { get; set; }

        public string Serial        { get; set; }

        public string IMEI          { get; set; }

        public string ConfigGroup   { get; set; }
    }

    public class InventoryItem
    {
        public InventoryItem()
        { }

        public string Id            { get; set; }

        public string ItemName      { get; set; }

        public int    Quantity      { get; set; }
    }
}
