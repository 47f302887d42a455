/*
 * Keeps a process-wide, in-memory inventory list. SetItemsList supplies the catalog of available
 * items, and AddItem copies a catalog entry under a parent id with a quantity. UpdateItemQuantity
 * and RemoveItem change those copies, and GetItems appends a parent's items to a caller's list.
 * All state lives in two static fields, so every caller sees the same data and nothing is
 * persisted. AddItem finds nothing until SetItemsList has stored a catalog containing the item id.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TalsaTix.SalesForce.Api.Client.Core.Models;

namespace TalsaTix.SalesForce.Api.Client.Core.Utils
{
    internal class TestDataOld
    {
        /// <summary>
        /// Added items per parent id. Each list holds copies made by AddItem, and the same item id
        /// may appear more than once.
        /// </summary>
        private static SortedDictionary<string, List<ModelInventoryItem>> _addedItems = new SortedDictionary<string, List<ModelInventoryItem>>();
        /// <summary>
        /// Catalog that AddItem copies from; only SetItemsList replaces it.
        /// </summary>
        private static List<ModelInventoryItem> _availableItems = new List<ModelInventoryItem>();

        public static bool AddItem(string parentId, string itemId, int quantity)
        {
            if (string.IsNullOrWhiteSpace(parentId) || string.IsNullOrWhiteSpace(itemId))
                return false;

            // Find the available item
            ModelInventoryItem availableItem = _availableItems.FirstOrDefault(c => c.Id == itemId);
            // The JSON round trip produces a separate object, so setting its quantity leaves the
            // catalog entry unchanged.
            ModelInventoryItem addedItem = availableItem == null ? null : JsonConvert.DeserializeObject<ModelInventoryItem>(JsonConvert.SerializeObject(availableItem));
            if (addedItem != null)
            {
                addedItem.Quantity = quantity;
                addedItem.QuantityString = quantity.ToString();

                // Adding an item already present under the parent appends a second entry instead
                // of merging quantities.
                if (_addedItems.ContainsKey(parentId))
                {
                    _addedItems[parentId].Add(addedItem);
                }
                else
                {
                    _addedItems.Add(parentId, new List<ModelInventoryItem>() { addedItem });
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Changes only the first entry with that id under the parent. Returns false when the
        /// parent or the item is not found.
        /// </summary>
        public static bool UpdateItemQuantity(string parentId, string itemId, int quantity)
        {
            if (string.IsNullOrWhiteSpace(parentId) || string.IsNullOrWhiteSpace(itemId))
                return false;

            if (_addedItems.ContainsKey(parentId))
            {
                var itemIndex = _addedItems[parentId].FirstOrDefault(c => c.Id == itemId);
                if (itemIndex != null)
                {
                    var index = _addedItems[parentId].IndexOf(itemIndex);
                    _addedItems[parentId][index].Quantity = quantity;
                    _addedItems[parentId][index].QuantityString = quantity.ToString();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the first entry with that id. Returns true whenever the parent key exists, even
        /// if no item matched, and false only for blank ids or an unknown parent.
        /// </summary>
        public static bool RemoveItem(string parentId, string itemId)
        {
            if (string.IsNullOrWhiteSpace(parentId) || string.IsNullOrWhiteSpace(itemId))
                return false;

            if (_addedItems.ContainsKey(parentId))
            {
                var itemIndex = _addedItems[parentId].FirstOrDefault(c => c.Id == itemId);
                if (itemIndex != null)
                {
                    _addedItems[parentId].Remove(itemIndex);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Appends the stored item objects for parentId to itemsList, keeping the list's existing
        /// contents. The appended objects are the stored ones, so edits to them change the stored
        /// data.
        /// </summary>
        public static void GetItems(string parentId, List<ModelInventoryItem> itemsList)
        {
            if (string.IsNullOrWhiteSpace(parentId))
                return;

            if (itemsList == null)
                itemsList = new List<ModelInventoryItem>();

            if (_addedItems.ContainsKey(parentId))
            {
                var addedItemsList = _addedItems[parentId];
                if (addedItemsList != null && addedItemsList.Count > 0)
                {
                    itemsList.AddRange(addedItemsList);
                }
            }
        }

        /// <summary>
        /// Ignores a null or empty list and any list shorter than the current catalog; otherwise it
        /// keeps the caller's list object itself as the catalog. Example: with 5 stored items, a
        /// list of 3 is ignored and a list of 5 replaces it.
        /// </summary>
        public static void SetItemsList(List<ModelInventoryItem> itemsList)
        {
            if (itemsList == null || itemsList.Count == 0)
                return;
            if (_availableItems.Count > itemsList.Count)
                return;
            _availableItems = itemsList;
        }
    }
}
