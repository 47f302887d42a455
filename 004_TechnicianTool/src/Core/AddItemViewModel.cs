/*
 * Plain settable data holder grouping work order, parent, account, fitment center, product,
 * quantity and pricing values; it has no logic.
 */
namespace TechnicianTool.Core
{
    using System.Collections.Generic;

    public class AddItemViewModel
    {
        public AddItemViewModel()
        {
        }

        public string WorkOrderId { get; set; }

        public string ParentId { get; set; }

        public string AccountId { get; set; }

        public string FitmentCenterId { get; set; }

        public string ProductName { get; set; }

        /// <summary>
        /// The constructor leaves this null, so a caller has to assign a list before adding to it.
        /// </summary>
        public List<string> ExcludeItems { get; set; }

        public string id { get; set; }

        public int quantity { get; set; }

        public string PriceBookId { get; set; }

        public string CurrencyIsoCode { get; set; }

        public string PricingType { get; set; }
    }
}
