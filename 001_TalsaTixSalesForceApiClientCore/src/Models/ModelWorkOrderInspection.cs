/*
 * Groups an inspection's sections, notes and signature. The lists are not created here, so they
 * stay null until assigned.
 */
using System.Collections.Generic;

namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelWorkOrderInspection
    {
        public string Id { get; set; }


        public List<ModelInspectionSection> Sections { get; set; }

        public List<ModelInspectionSectionNote> Notes { get; set; }

        public ModelInspectionSignature Signature { get; set; }

    }
}
