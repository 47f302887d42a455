/*
 * Holds the cell type, label and value for one inventory row. The constructor sets all three
 * fields, and the properties read and write them without checks, so null labels or values pass
 * through unchanged.
 */
namespace TechnicianTool.Common
{
    public class InventoryDataSource
    {
        private InventoryItemCellType         _cellType;
        private string                        _itemLabel;
        private string                        _itemValue;

        public InventoryDataSource(InventoryItemCellType cellType, string itemLabel, string itemValue)
        {
            _cellType       = cellType;
            _itemLabel      = itemLabel;
            _itemValue      = itemValue;
        }

        public InventoryItemCellType  CellType
        {
            get => _cellType; set => _cellType = value;
        }

        public string ItemLabel
        {
            get => _itemLabel; set => _itemLabel = value;
        }

        public string ItemValue
        {
            get => _itemValue; set => _itemValue = value;
        }
    }
}
