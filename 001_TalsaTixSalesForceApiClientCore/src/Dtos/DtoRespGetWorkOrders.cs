/*
 * Turns a list-view style query response into work order models. Each JSON record holds an array
 * of column name/value pairs rather than named fields. GetModelCollection is the entry point. It
 * calls GetCarrierCollection, which pivots each record's columns onto one DtoRespWorkOrder by
 * matching column names against the constants below. GetCarrierCollection then sorts the carriers
 * by case number, newest text first, and GetModelCollection converts each carrier with
 * ToModel(null). Columns whose names match no constant are dropped, and every value stays a
 * string; dates and times are not parsed here.
 */
using System.Collections.Generic;
using System.Linq;
using TalsaTix.SalesForce.Api.Client.Core.Models;
using Newtonsoft.Json;

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class DtoRespGetWorkOrders
    {
        #region Columns in the query API

        /// <summary>
        /// Compared with plain == against fieldNameOrPath, so the match is exact and
        /// case-sensitive. Dotted paths such as "Account.Name" must arrive in the response as that
        /// same path string.
        /// </summary>
        private const string ColNameId = "Id";
        private const string ColNameCaseNumber = "CaseNumber";
        private const string ColNameAccountName = "Account.Name";
        private const string ColNameSubject = "Subject";
        private const string ColNameFitmentCenter = "Fitment_Center__r.Name";
        private const string ColNameSitePhysicalCity = "Site_Physical_City__c";
        private const string ColNameStatus = "Status";
        private const string ColNamePriority = "Priority";
        private const string ColNameOwnerId = "Case_Owner_Id__c";
        private const string ColNameScheduledDate = "Scheduled_Date__c";
        private const string ColNameFitmentSlot = "Fitment_Slot__c";
        private const string ColNameFitmentDate = "Fitment_Date__c";
        private const string ColNameFitmentTime = "Fitment_Time__c";
        private const string ColNameCreatedDate = "CreatedDate";
        private const string ColNameLastModifiedDate = "LastModifiedDate";
        private const string ColNameAssetId = "PriraTorAssetId__c";
        private const string ColNameOrgId = "PriraTorOrgId__c";
        private const string ColNameEnvironmentKey = "Environment_Key__c";

        #endregion

        internal DtoRespGetWorkOrders()
        {
            Initialise();
        }

        /// <summary>
        /// A DTO left as constructed, or one whose "records" is absent, has null Records, and
        /// GetCarrierCollection then yields an empty list.
        /// </summary>
        private void Initialise()
        {
            Id = null;
            DeveloperName = null;
            IsDone = false;
            Label = null;
            Records = null;
        }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("developerName")]
        public string DeveloperName { get; set; }

        [JsonProperty("done")]
        public bool IsDone { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        /// <summary>
        /// Each record becomes one work order, and its Columns array carries that order's field
        /// values.
        /// </summary>
        [JsonProperty("records")]
        public WorkOrderRespRecord[] Records { get; set; }

        [JsonObject(MemberSerialization.OptIn)]
        public struct WorkOrderRespRecord
        {
            [JsonProperty("columns")]
            public WorkOrderRespColumn[] Columns { get; set; }
        }

        [JsonObject(MemberSerialization.OptIn)]
        public struct WorkOrderRespColumn
        {
            [JsonProperty("fieldNameOrPath")]
            public string FieldName { get; set; }

            [JsonProperty("value")]
            public string FieldValue { get; set; }
        }


        private IList<DtoRespWorkOrder> GetCarrierCollection()
        {
            IList<DtoRespWorkOrder> workOrders = new List<DtoRespWorkOrder>();

            // Empty or missing input gives an empty list, so GetModelCollection returns an empty
            // list rather than null.
            if (Records == null || Records.Length == 0)
                return workOrders;

            foreach (var respRecord in Records)
            {
                // A record with no columns is skipped entirely rather than producing a work order
                // with every field null.
                if (respRecord.Columns == null || respRecord.Columns.Length == 0)
                    continue;

                DtoRespWorkOrder wo = new DtoRespWorkOrder();
                foreach (var clmn in respRecord.Columns)
                {
                    // Column order inside a record doesn't matter. If a field name appears twice,
                    // the later value overwrites the earlier one, and any property with no
                    // matching column stays at its default.
                    if (clmn.FieldName == ColNameId)
                        wo.Id = clmn.FieldValue;
                    else if (clmn.FieldName == ColNameCaseNumber)
                        wo.CaseNumber = clmn.FieldValue;
                    else if (clmn.FieldName == ColNameAccountName)
                        wo.AccountName = clmn.FieldValue;
                    else if (clmn.FieldName == ColNameOwnerId)
                        wo.OwnerId = clmn.FieldValue;
                    else if (clmn.FieldName == ColNameSubject)
                        wo.Subject = clmn.FieldValue;
                    else if (clmn.FieldName == ColNameScheduledDate)
                        wo.ScheduledDate = clmn.FieldValue;
                    else if (clmn.FieldName == ColNameFitmentCenter)
                        wo.FitmentCenterName = clmn.FieldValue;
                    else if (clmn.FieldName == ColNameFitmentSlot)
                        wo.FitmentSlot = clmn.FieldValue;
                    else if (clmn.FieldName == ColNameFitmentDate)
                        wo.FitmentDate = clmn.FieldValue;
                    else if (clmn.FieldName == ColNameFitmentTime)
                        wo.FitmentTime = clmn.FieldValue;
                    else if (clmn.FieldName == ColNameSitePhysicalCity)
                        wo.SitePhysicalCity = clmn.FieldValue;
                    else if (clmn.FieldName == ColNameStatus)
                        wo.Status = clmn.FieldValue;
                    else if (clmn.FieldName == ColNamePriority)
                        wo.Priority = clmn.FieldValue;
                    else if (clmn.FieldName == ColNameCreatedDate)
                        wo.CreatedDate = clmn.FieldValue;
                    else if (clmn.FieldName == ColNameLastModifiedDate)
                        wo.LastModifiedDate = clmn.FieldValue;
                    else if (clmn.FieldName == ColNameAssetId)
                        wo.AssetId = clmn.FieldValue;
                    else if (clmn.FieldName == ColNameOrgId)
                        wo.OrganisationId = clmn.FieldValue;
                    else if (clmn.FieldName == ColNameEnvironmentKey)
                        wo.EnvironmentKey = clmn.FieldValue;
                }

                workOrders.Add(wo);
            }

            // Sorts by CaseNumber as text with the default string comparer, so "00001010" comes
            // before "00001009", but unpadded numbers sort by text: "999" lands above "1000". The
            // default comparer ranks a null CaseNumber lowest, which puts it last. Ties keep their
            // record order because LINQ ordering is stable.
            return workOrders.OrderByDescending(c => c.CaseNumber).ToList();
        }

        public List<ModelWorkOrderBasic> GetModelCollection()
        {
            var models = new List<ModelWorkOrderBasic>();
            foreach (var carrier in GetCarrierCollection())
            {
                // Each carrier is mapped in turn, so the models keep the descending case-number
                // order built above.
                models.Add(carrier.ToModel(null));
            }
            return models;
        }
    }
}
