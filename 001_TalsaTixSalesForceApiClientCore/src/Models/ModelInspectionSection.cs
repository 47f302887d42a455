/*
 * Inspection section record that ties a section type and status to a work order, with validation
 * that throws instead of returning false. The instance check covers a single section. The static
 * check first validates each section, then requires the full set of four distinct section types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalsaTix.SalesForce.Api.Client.Core.Utils;

namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelInspectionSection
    {
        /// <summary>
        /// SectionType starts as Unknown, so ValidateModel throws until a caller sets a real type.
        /// </summary>
        public ModelInspectionSection(SalesForceEnums.InspectionType inspectionType)
        {            
            Id = null;
            WorkOrderId = null;
            InspectionType = inspectionType;
            SectionType = SalesForceEnums.InspectionSectionType.Unknown;
            SectionStatus = SalesForceEnums.InspectionSectionStatus.None;
        }

        /// <summary>
        /// With no argument, the inspection type defaults to PreInspection.
        /// </summary>
        public ModelInspectionSection() : this(SalesForceEnums.InspectionType.PreInspection)
        {
        }

        public string Id {get; set;}

        public string WorkOrderId { get; set; }

        public SalesForceEnums.InspectionType InspectionType { get; set; }

        public SalesForceEnums.InspectionSectionType SectionType { get; set; }

        public SalesForceEnums.InspectionSectionStatus SectionStatus { get; set; }

        /// <summary>
        /// Validate this Model before performing job
        /// </summary>
        /// <returns></returns>
        public bool ValidateModel()
        {
            // Checks run in this order and the first failure throws. A successful call always
            // returns true.
            if (InspectionType == SalesForceEnums.InspectionType.Unknown)
            {
                throw new Exception("Please specify a valid InspectionType for this Inspection Section");
            }
            if (string.IsNullOrWhiteSpace(WorkOrderId))
            {
                throw new Exception("Please specify a valid WorkOrderId for this Inspection Section");
            }
            if (SectionType == SalesForceEnums.InspectionSectionType.Unknown)
            {
                throw new Exception("Please specify a valid SectionType for this Inspection Section");
            }
            return true;
        }

        /// <summary>
        /// Validate this list of sections before performing job
        /// </summary>
        /// <returns></returns>
        public static bool ValidateModel(List<ModelInspectionSection> sections)
        {
            // Each section is validated before the counts are checked, so a bad WorkOrderId is
            // reported ahead of any set-size error. A null list throws NullReferenceException
            // here.
            foreach (var section in sections)
            {
                section.ValidateModel();
            }

            // Exactly four sections are required, one each of Interior, Exterior, Dashboard and
            // Other. For example, five sections, or four with two Interior, throw. The same
            // message is used even when only the total count is wrong.
            if (sections.Count != 4 ||
                    sections.Where(c => c.SectionType == SalesForceEnums.InspectionSectionType.Interior).ToList().Count != 1 ||
                    sections.Where(c => c.SectionType == SalesForceEnums.InspectionSectionType.Exterior).ToList().Count != 1 ||
                    sections.Where(c => c.SectionType == SalesForceEnums.InspectionSectionType.Dashboard).ToList().Count != 1 ||
                    sections.Where(c => c.SectionType == SalesForceEnums.InspectionSectionType.Other).ToList().Count != 1
                )
            {
                throw new Exception("Only One Section Type is allowed per Inspection Section");
            }
            return true;
        }
    }
}
