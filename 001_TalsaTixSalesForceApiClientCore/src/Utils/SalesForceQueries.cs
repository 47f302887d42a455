/*
 * Builds SOQL query strings for the Salesforce client. It defines table and inventory-type
 * constants and an escaping helper, and has one method per query for attachments, work orders
 * (stored as Case records), inspections, inventory items, price book entries and user profiles.
 * Every method only builds text with StringBuilder or string.Format and returns it; nothing here
 * sends a request. String parameters pass through EscapeSoql before they are placed between single
 * quotes. Several methods join shared fragments: a header method supplies SELECT and FROM, and a
 * second piece appends WHERE and ORDER BY. Each fragment therefore starts with a leading space so
 * the joined text stays valid.
 */
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Utils
{
    /// <summary>
    /// SalesForce SOQL query utils
    /// </summary>
    internal static class SalesForceQueries
    {
        #region Table Names

        /// <summary>
        /// SOQL object names; names ending in __c are custom objects.
        /// </summary>
        internal const string TableAccount = "Account";
        internal const string TableUser = "User";
        /// <summary>
        /// Work orders are stored as Case records, which is why the work order queries select FROM
        /// Case.
        /// </summary>
        internal const string TableWorkOrder = "Case";
        internal const string TableAttachment = "Attachment";
        internal const string TableInspection = "Inspection__c";
        internal const string TableCaseProduct = "Case_Product__c";
        internal const string TableDevice = "Device__c";
        internal const string TableBundledProduct = "ALL_C_Bundled_Product__c";

        #endregion
        
        #region Inventory Types

        /// <summary>
        /// Values compared with the Product_Bundle__r.Type__c field in the inventory filters;
        /// InventoryWhereQuery picks one of the two.
        /// </summary>
        internal const string InventoryEnabler = "Enabler";
        internal const string InventoryPeripheral = "Peripheral";

        #endregion
        
        #region Helpers

        /// <summary>
        /// Backslash-escapes backslashes and single quotes so a value stays inside the quoted SOQL
        /// literal it is placed in. For example, O'Brien becomes O\'Brien. Null and empty input
        /// come back unchanged, and string.Format then writes null as nothing, which gives a
        /// comparison with ''.
        /// </summary>
        private static string EscapeSoql(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            // Backslashes must be doubled before quotes are escaped. In the other order, the
            // backslash added in front of a quote would itself be doubled, turning ' into \\' and
            // ending the literal.
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Selects Attachment rows, optionally narrowed by parent record and by attachment id. If
        /// both filters are blank it returns every attachment, oldest modification first.
        /// </summary>
        internal static string AttachmentQuery(string parentId, string id)
        {
            var soqlBuilder = new StringBuilder();
            soqlBuilder.Append("SELECT Id, ParentId, Name, Description, BodyLength, Body, CreatedById, OwnerId, LastModifiedDate");
            soqlBuilder.Append(" FROM Attachment");
            // Always-true base condition, so each optional filter can be appended starting with
            // AND whether or not the other one is present.
            soqlBuilder.AppendFormat(" WHERE Id != null");
            if (!string.IsNullOrWhiteSpace(parentId))
                soqlBuilder.AppendFormat(@" AND ParentId = '{0}'", EscapeSoql(parentId));

            if (!string.IsNullOrWhiteSpace(id))
                soqlBuilder.AppendFormat(@" AND Id = '{0}'", EscapeSoql(id));

            soqlBuilder.AppendFormat(" ORDER BY LastModifiedDate ASC");

            return soqlBuilder.ToString();
        }

        #endregion
        
        #region Work Order

        // We need to identify whether Workorder is being edited
        internal static string WorkOrderStatusQuery(string workOrderId)
        {
            return string.Format(@"SELECT Id, Status FROM Case WHERE Id = '{0}'", EscapeSoql(workOrderId));
        }

        // Get Work Order details
        internal static string WorkOrderDetailsQuery(string id)
        {
            // Dotted names such as Contact.Name and OpportunityId__r.PriceBook2Id pull fields from
            // related records in the same query. The price book id and currency read here are the
            // kinds of values InventoryAvailableItemsQuery filters on.
            var soqlBuilder = new StringBuilder();
            soqlBuilder.Append(@"SELECT Id, Accept_Case__c, Technician__c, OwnerId, CaseNumber, Subject, Status");
            soqlBuilder.Append(@", Priority, Description, Fitment_Date__c, Fitment_Time__c, Fitment_Partner__c");
            soqlBuilder.Append(@", PriraTorAssetId__c, Account_Name__c, PriraTorOrgId__c, Environment_Key__c");
            soqlBuilder.Append(@", Contact.Name, Contact.Phone, Contact.MobilePhone, Contact.Physical_Street__c");
            soqlBuilder.Append(@", Contact.Physical_City__c, Contact.Physical_Country__c, AccountId, Fitment_Center__c");
            soqlBuilder.Append(@", Config_Group_Name__c, Integration_status__c, Config_Product__c, Product_Serial__c");
            soqlBuilder.Append(@", OpportunityId__r.PriceBook2Id, OpportunityId__r.CurrencyISOCode");
            soqlBuilder.Append(@", Case_Type_Sub_Category__c, Type ");
            // Each column fragment above starts with a comma, so new columns must keep that
            // pattern or the field list breaks.
            soqlBuilder.AppendFormat(@" FROM Case WHERE Id = '{0}'", EscapeSoql(id));
            return soqlBuilder.ToString();
        }
        
        /// <summary>
        /// The SOQL string for selecting basic headers for work orders
        /// </summary>
        internal static string GetWorkOrdersBasicHeaderQuery()
        {
            // No WHERE clause here; the three list queries below append their own filter and ORDER
            // BY after this text.
            var soqlBuilder = new StringBuilder();
            soqlBuilder.Append(@"SELECT Id, Accept_Case__c, Technician__c, OwnerId, CaseNumber, Subject, Status");
            soqlBuilder.Append(@", Fitment_Date__c, Fitment_Time__c, Fitment_Partner__c, Site_Physical_City__c");
            soqlBuilder.Append(@", PriraTorAssetId__c, Account_Name__c, PriraTorOrgId__c, Environment_Key__c");
            soqlBuilder.AppendFormat(@" FROM Case");
            return soqlBuilder.ToString();
        }

        /// <summary>
        /// The SOQL string for the select filter for basic my work orders
        /// </summary>
        internal static string GetMyWorkOrdersBasicQuery(string userId, string technicianId)
        {
            var soqlBuilder = new StringBuilder();
            soqlBuilder.Append(GetWorkOrdersBasicHeaderQuery());
            // Keeps accepted cases where the technician is technicianId or the owner is userId.
            // The placeholders are in a different order from the parameters: {0} takes
            // technicianId and {1} takes userId.
            soqlBuilder.AppendFormat(@" WHERE (Technician__c = '{0}' OR OwnerId = '{1}') AND Accept_Case__c = true", EscapeSoql(technicianId), EscapeSoql(userId));
            soqlBuilder.Append(" ORDER BY CaseNumber ASC");
            return soqlBuilder.ToString();
        }

        /// <summary>
        /// The SOQL string for the select filter for basic available work orders
        /// </summary>
        internal static string GetAvailableWorkOrdersBasicQuery(string userId, string technicianId)
        {
            var soqlBuilder = new StringBuilder();
            soqlBuilder.Append(GetWorkOrdersBasicHeaderQuery());
            // Unassigned cases (null technician) are included along with the user's own, but only
            // those not yet accepted. Because the my query requires accepted cases, the available
            // list and the my list never share a row.
            soqlBuilder.AppendFormat(@" WHERE (Technician__c = NULL OR Technician__c = '{0}' OR OwnerId = '{1}')", EscapeSoql(technicianId), EscapeSoql(userId));
            soqlBuilder.Append(@" AND Accept_Case__c = false");
            soqlBuilder.Append(" ORDER BY CaseNumber ASC");
            return soqlBuilder.ToString();
        }

        /// <summary>
        /// The SOQL string for the select filter for basic combined available and my work orders
        /// </summary>        
        internal static string GetCombinedWorkOrdersBasicQuery(string userId, string technicianId)
        {
            var soqlBuilder = new StringBuilder();
            soqlBuilder.Append(GetWorkOrdersBasicHeaderQuery());
            // Same ownership filter as the available query but without the Accept_Case__c
            // condition. Its rows therefore include every row of both the my and available
            // queries, plus accepted cases with no technician that belong to another owner.
            soqlBuilder.AppendFormat(@" WHERE (Technician__c = NULL OR Technician__c = '{0}' OR OwnerId = '{1}')", EscapeSoql(technicianId), EscapeSoql(userId));
            soqlBuilder.Append(" ORDER BY CaseNumber ASC");
            return soqlBuilder.ToString();
        }

        /// <summary>
        /// Reads only who created the case identified by workOrderId.
        /// </summary>
        internal static string GetWorkOrderCreatedByIdQuery(string workOrderId)
        {
            return string.Format(@"SELECT Id, CreatedById FROM Case WHERE Id = '{0}'", EscapeSoql(workOrderId));
        }


        #endregion
        
        #region Inspections

        /// <summary>
        /// Builds the inspection query. All filters with != on the Signature name and every other
        /// section filters with = on its own
        /// name.
        /// </summary>
        internal static string InspectionQuery(SalesForceEnums.InspectionType inspectionType, string workorderId, string id, SalesForceEnums.InspectionSectionType sectionType)
        {
            // The type and subtype names come from DtoInspection lookups on the enum values, not
            // from caller text.
            var inspectionSubType = Dtos.DtoInspection.GetInspectionTypeName(inspectionType);
            var includedSectionName = Dtos.DtoInspection.GetSectionTypeName(sectionType);
            // The Signature subtype name is looked up on every call because the All section case
            // compares against it.
            var excludedSectionName = Dtos.DtoInspection.GetSectionTypeName(SalesForceEnums.InspectionSectionType.Signature);
            
            var soqlBuilder = new StringBuilder();
            soqlBuilder.Append(@"SELECT Id, Case__c, Type__c, Subtype__c, Name, Description__c, Status__c");
            soqlBuilder.AppendFormat(@" FROM {0}", TableInspection);
            soqlBuilder.AppendFormat(@" WHERE Id != null");

            // InspectionType.All adds no Type__c condition, so inspections of every type match.
            if (inspectionType != SalesForceEnums.InspectionType.All)
                soqlBuilder.AppendFormat(@" AND Type__c = '{0}'", inspectionSubType);

            if (!string.IsNullOrWhiteSpace(workorderId))
                soqlBuilder.AppendFormat(@" AND Case__c = '{0}'", EscapeSoql(workorderId));

            if (!string.IsNullOrWhiteSpace(id))
                soqlBuilder.AppendFormat(@" AND Id = '{0}'", EscapeSoql(id));

            // With All, every subtype except Signature is returned.
            if (sectionType == SalesForceEnums.InspectionSectionType.All)
                soqlBuilder.AppendFormat(@" AND Subtype__c != '{0}'", excludedSectionName);
            else
                soqlBuilder.AppendFormat(@" AND Subtype__c = '{0}'", includedSectionName);

            return soqlBuilder.ToString();
        }

        /// <summary>
        /// Same query as InspectionQuery under a section-oriented name.
        /// </summary>
        internal static string InspectionSectionQuery(SalesForceEnums.InspectionType inspectionType, string workOrderId, string id, SalesForceEnums.InspectionSectionType sectionType)
        {
            return InspectionQuery(inspectionType, workOrderId, id, sectionType);
        }

        /// <summary>
        /// Section notes are Attachment rows whose ParentId is the section id, so this delegates to
        /// AttachmentQuery.
        /// </summary>
        internal static string InspectionSectionNoteQuery(string sectionId, string id)
        {
            return AttachmentQuery(sectionId, id);
        }

        /// <summary>
        /// Forces the Signature section, the one subtype the All section filter excludes.
        /// Signatures are read through this method or by asking InspectionQuery for Signature
        /// explicitly.
        /// </summary>
        internal static string InspectionSignatureQuery(SalesForceEnums.InspectionType inspectionType, string workOrderId, string id)
        {
            return InspectionQuery(inspectionType, workOrderId, id, SalesForceEnums.InspectionSectionType.Signature);
        }

        #endregion
        
        #region Inventory

        #region Mobile Devices and Peripherals

        /// <summary>
        /// Shared SELECT ... FROM Case_Product__c for inventory rows. Device, peripheral and
        /// extra-cost queries append a WHERE clause that starts with a space. Columns come through
        /// the linked device and its asset, the bundled product and its parent bundle, and the case
        /// product's device.
        /// </summary>
        private static string InventoryHeaderQuery()
        {
            var soqlBuilder = new StringBuilder();
            soqlBuilder.Append("SELECT Id, Quantity__c, Bundled_Product__r.Name, Device__c, Device__r.Id");
            soqlBuilder.Append(", Device__r.Active__c, Device__r.Service_Contract__c, Device__r.Asset__r.Name, Device__r.Asset__r.Id");
            soqlBuilder.Append(", Device__r.Asset__r.IMEI__c, Bundled_Product__c, Bundled_Product__r.Id ");
            
            //AXItemId__c
            soqlBuilder.Append(", Bundled_Product__r.Product__r.AXItemId__c");
            // PARENT
            soqlBuilder.Append(", Device__r.Bundled_Product__r.Product_Bundle__r.Id");
            soqlBuilder.Append(", Device__r.Bundled_Product__r.Product_Bundle__r.Type__c");
            soqlBuilder.Append(", Device__r.Bundled_Product__r.Product_Bundle__r.AF_Price_Plan__c");
            // CHILD
            soqlBuilder.Append(", Bundled_Product__r.Product_Bundle__r.Id");
            soqlBuilder.Append(", Bundled_Product__r.Product_Bundle__r.Type__c");
            soqlBuilder.Append(", Bundled_Product__r.Product_Bundle__r.AF_Price_Plan__c");

            soqlBuilder.Append(", Case_Product__r.Device__r.Service_Contract__c, Case_Product__r.Device__c");
            soqlBuilder.Append(" FROM Case_Product__c");
            return soqlBuilder.ToString();
        }

        /// <summary>
        /// Builds the WHERE clause for one inventory type. A case product matches when its device's
        /// bundle has that type and the device product's AXOrderType__c is Device. It also matches
        /// when its bundled product's anomaly bundle has that type. isPeripheral false yields
        /// Enabler; true yields Peripheral.
        /// </summary>
        internal static string InventoryWhereQuery(string workOrderId, bool isPeripheral)
        {
            // default
            var inventoryType = InventoryEnabler;

            // switch
            if (isPeripheral)
                inventoryType = InventoryPeripheral;

            var soqlBuilder = new StringBuilder();
            // Mobile Device Query part one
            soqlBuilder.AppendFormat(@" WHERE Case__c = '{0}'", EscapeSoql(workOrderId));
            // Two opening parentheses: the outer group holds the OR, and the inner one pairs the
            // bundle type with the Device order type. Both are closed by the next two appends.
            soqlBuilder.AppendFormat(@" AND ((Device__r.Bundled_Product__r.Product_Bundle__r.Type__c = '{0}'", inventoryType);
            soqlBuilder.Append(" AND Device__r.Bundled_Product__r.Product__r.AXOrderType__c = 'Device')");

            // Mobile Device Query part two
            soqlBuilder.AppendFormat(@" OR Bundled_Product__r.Anomaly_Product_Bundle__r.Type__c = '{0}')", inventoryType);
            return soqlBuilder.ToString();
        }


        /// <summary>
        /// Enabler rows for the case: the shared inventory header plus the Enabler form of
        /// InventoryWhereQuery.
        /// </summary>
        internal static string InventoryMobileDeviceQuery(string workOrderId)
        {
            var soqlBuilder = new StringBuilder();
            soqlBuilder.Append(InventoryHeaderQuery());
            soqlBuilder.Append(InventoryWhereQuery(workOrderId, false));
            return soqlBuilder.ToString();
        }

        /// <summary>
        /// Peripheral rows for the case: the shared inventory header plus the Peripheral form of
        /// InventoryWhereQuery.
        /// </summary>
        internal static string InventoryPeripheralsQuery(string workOrderId)
        {
            var soqlBuilder = new StringBuilder();
            soqlBuilder.Append(InventoryHeaderQuery());
            soqlBuilder.Append(InventoryWhereQuery(workOrderId, true));
            return soqlBuilder.ToString();
        }

        /// <summary>
        /// Spells out the Enabler and Peripheral forms of InventoryWhereQuery joined by OR instead
        /// of calling it. A change to that filter must also be made here.
        /// </summary>
        internal static string InventoryMobileDeviceAndPeripheralsQuery(string workOrderId)
        {
            var soqlBuilder = new StringBuilder();
            soqlBuilder.Append(InventoryHeaderQuery());
            soqlBuilder.AppendFormat(@" WHERE Case__c = '{0}' AND", EscapeSoql(workOrderId));
            soqlBuilder.Append(" (((Device__r.Bundled_Product__r.Product_Bundle__r.Type__c = 'Enabler'");
            soqlBuilder.Append(" AND Device__r.Bundled_Product__r.Product__r.AXOrderType__c = 'Device')");
            soqlBuilder.Append(" OR Bundled_Product__r.Anomaly_Product_Bundle__r.Type__c = 'Enabler')");
            soqlBuilder.Append(" OR ((Device__r.Bundled_Product__r.Product_Bundle__r.Type__c = 'Peripheral'");
            soqlBuilder.Append(" AND Device__r.Bundled_Product__r.Product__r.AXOrderType__c = 'Device')");
            soqlBuilder.Append(" OR Bundled_Product__r.Anomaly_Product_Bundle__r.Type__c = 'Peripheral'))");
            return soqlBuilder.ToString();
        }

        /// <summary>
        /// Candidate assets owned by either the case account or its fitment center, limited to
        /// inactive ones with the given product name and sorted by name.
        /// InventoryExtraCaseDetailsQuery reads the account and fitment center ids used for the
        /// first two arguments.
        /// </summary>
        internal static string InventoryAvailableAssetsQuery(string accountId, string fitmentCenterId, string productName)
        {
            // Select Available Assets: Custom business logic:
            // Determined by account, fitment center and device type (peripheral or enabler should be similar, so that both types should be returned in the same set)
            var soqlBuilder = new StringBuilder();
            soqlBuilder.Append("SELECT Id, Name, Active__c, AccountId, Product_Name__c");
            soqlBuilder.Append(" FROM Asset");
            soqlBuilder.AppendFormat(" WHERE (AccountId = '{0}' OR AccountId = '{1}')", EscapeSoql(accountId), EscapeSoql(fitmentCenterId));
            soqlBuilder.AppendFormat(" AND Active__c = false AND Product_Name__c = '{0}'", EscapeSoql(productName));
            soqlBuilder.Append(" ORDER BY Name");
            return soqlBuilder.ToString();
        }

        #endregion
        
        #region Non Mobile Devices and Peripherals Items

        /// <summary>
        /// Extra cost rows for the case, using the same inventory header columns as device and
        /// peripheral rows.
        /// </summary>
        internal static string InventoryOtherQuery(string workOrderId)
        {
            // Select other added items: Child Case_Product__c
            var soqlBuilder = new StringBuilder();
            soqlBuilder.Append(InventoryHeaderQuery());
            soqlBuilder.AppendFormat(" WHERE Case__c = '{0}'", EscapeSoql(workOrderId));

            // Only the extra cost bundled products
            soqlBuilder.Append(" AND Bundled_Product__r.AXOrderType__c = 'Extra Cost'");
            return soqlBuilder.ToString();
        }

        /// <summary>
        /// Active price book entries for extra cost products of item type, sorted by product name.
        /// Each of the three arguments adds a filter only when it is non-blank. Passing all three
        /// blank lists matching entries across every price book and currency.
        /// </summary>
        internal static string InventoryAvailableItemsQuery(string priceBook2Id, string currencyIsoCode, string pricingType)
        {
            // Select all items: Standard PriceBookEntry item table
            var soqlBuilder = new StringBuilder();
            soqlBuilder.Append("SELECT Id, Product2Id, UnitPrice, CurrencyISOCode, Product2.Id, Product2.Name, Product2.Pricing_Type__c");
            soqlBuilder.Append(" FROM PriceBookEntry");
            soqlBuilder.AppendFormat(" WHERE IsActive = true");

            if (!string.IsNullOrWhiteSpace(priceBook2Id))
                soqlBuilder.AppendFormat(" AND PriceBook2Id = '{0}'", EscapeSoql(priceBook2Id));

            if (!string.IsNullOrWhiteSpace(currencyIsoCode))
                soqlBuilder.AppendFormat(" AND CurrencyISOCode= '{0}'", EscapeSoql(currencyIsoCode));

            if (!string.IsNullOrWhiteSpace(pricingType))
                soqlBuilder.AppendFormat(" AND Product2.Pricing_Type__c = '{0}'", EscapeSoql(pricingType));

            // PriceBook Query
            soqlBuilder.Append(" AND Product2.AXOrderType__c = 'Extra Cost'");
            // A product item in the priceBook2.Product2 table
            soqlBuilder.Append(" AND priceBookEntry.Product2.AXProductType__c = 'item'");
            soqlBuilder.Append(" ORDER BY Product2.Name");
            return soqlBuilder.ToString();
        }

        /// <summary>
        /// Returns the bundled product name for one case product of the case, but only when its
        /// anomaly bundle type is Enabler or Peripheral. No row means the case product is of
        /// neither type or is not on that case.
        /// </summary>
        internal static string InventoryAvailableItemsFilterQuery(string workOrderId, string caseProductId)
        {
            // Select other added items: Child Case_Product__c
            var soqlBuilder = new StringBuilder();
            soqlBuilder.Append("SELECT Bundled_Product__r.Name");
            soqlBuilder.Append(" FROM Case_Product__c ");
            soqlBuilder.AppendFormat(" WHERE Case__c  = '{0}'", EscapeSoql(workOrderId));
            soqlBuilder.AppendFormat(" AND Id  = '{0}'", EscapeSoql(caseProductId));
            soqlBuilder.Append("AND (Bundled_Product__r.Anomaly_Product_Bundle__r.Type__c = 'Enabler'");
            soqlBuilder.Append(" OR Bundled_Product__r.Anomaly_Product_Bundle__r.Type__c = 'Peripheral')");
            return soqlBuilder.ToString();
        }

        /// <summary>
        /// Selects the same columns as InventoryAvailableItemsQuery for a single price book entry
        /// id, so one entry can be read the same way as a row of that list.
        /// </summary>
        internal static string InventoryGetItemQuery(string priceBookEntryId)
        {
            var soqlBuilder = new StringBuilder();
            soqlBuilder.Append("SELECT Id, Product2Id, UnitPrice, CurrencyISOCode, Product2.Id, Product2.Name, Product2.Pricing_Type__c");
            soqlBuilder.Append(" FROM PriceBookEntry");
            soqlBuilder.AppendFormat(" WHERE Id = '{0}'", EscapeSoql(priceBookEntryId));
            return soqlBuilder.ToString();
        }

        /// <summary>
        /// Reads the account and fitment center of a case, which are the ids
        /// InventoryAvailableAssetsQuery filters assets by.
        /// </summary>
        internal static string InventoryExtraCaseDetailsQuery(string workOrderId)
        {
            return string.Format(@"SELECT Id, AccountId, Fitment_Center__c FROM Case WHERE Id = '{0}'", EscapeSoql(workOrderId));
        }

        #endregion

        #endregion
        
        #region Items

        /// <summary>
        /// One User row by id, including its ContactId and TechTool_Permission__c.
        /// </summary>
        internal static string UserProfileGetQuery(string userId)
        {
            return string.Format(@"SELECT Id, UserName, ContactId, TechTool_Permission__c FROM {0} WHERE Id = '{1}'", TableUser, EscapeSoql(userId));
        }

        #endregion
    }
}
