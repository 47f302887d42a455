/*
 * Note attached to one inspection section, optionally carrying an image as raw bytes or a data
 * URL. The constructor sets defaults, and ValidateModel requires the section type, the section id
 * and a description.
 */
using System;
using TalsaTix.SalesForce.Api.Client.Core.Utils;

namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelInspectionSectionNote
    {
        /// <summary>
        /// Defaults are Order 1, Jpeg and HasImage true, so a note counts as having an image even
        /// before any image data is set.
        /// </summary>
        public ModelInspectionSectionNote()
        {         
            SectionId = null;
            Order = 1;
            Description = null;
            ImageDataUrl = null;
            ImageData = null;
            ImageType = SalesForceEnums.ImageType.Jpeg;
            HasImage = true;
        }

        public string Id { get; set; }

        public string SectionId { get; set; }

        public SalesForceEnums.InspectionSectionType SectionType { get; set; }

        public int Order { get; set; }

        public string Description { get; set; }

        public string ImageDataUrl { get; set; }

        public byte[] ImageData { get; set; }

        public SalesForceEnums.ImageType ImageType { get; set; }

        /// <summary>
        /// There is no default, so this stays null until it is assigned.
        /// </summary>
        public SalesForceZonedDateTime DateModified { get; set; }

        public bool HasImage { get; set; }

        /// <summary>
        /// Validate this Model before processing job
        /// </summary>
        /// <returns></returns>
        public bool ValidateModel()
        {
            // The image fields are not checked, so a note with HasImage true and no bytes still
            // passes. The checks stop at the first failure.
            if (SectionType == SalesForceEnums.InspectionSectionType.Unknown)
            {
                throw new Exception("Please specify a valid SectionType for this Inspection Note");
            }
            if (string.IsNullOrWhiteSpace(SectionId))
            {
                throw new Exception("Please specify a valid SectionId for this Inspection Note");
            }
            if (string.IsNullOrWhiteSpace(Description))
            {
                throw new Exception("Please specify a valid Description for this Inspection Note");
            }
            return true;
        }
    }
}
