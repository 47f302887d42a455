/*
 * Signature captured for a work order inspection, held as image bytes or a data URL together with
 * the signer's name. ValidateModel throws on the first missing piece and otherwise returns true.
 */
using System;
using TalsaTix.SalesForce.Api.Client.Core.Utils;

namespace TalsaTix.SalesForce.Api.Client.Core.Models
{
    public class ModelInspectionSignature
    {
        public ModelInspectionSignature()
        {
            // InspectionType starts as Unknown, so every signature must have it set explicitly
            // before validation passes.
            InspectionType = SalesForceEnums.InspectionType.Unknown;
            WorkOrderId = null;
            SignedBy = null;
            ImageDataUrl = null;
            ImageData = null;
            ImageType = SalesForceEnums.ImageType.Jpeg;
        }

        public SalesForceEnums.InspectionType InspectionType { get; set; }

        public string Id { get; set; }

        public string WorkOrderId { get; set; }

        public string SignedBy { get; set; }

        public string ImageDataUrl { get; set; }

        public byte[] ImageData { get; set; }

        public SalesForceEnums.ImageType ImageType { get; set; }

        /// <summary>
        /// Validate this Model before performing job
        /// </summary>
        /// <returns></returns>
        public bool ValidateModel()
        {
            // The order of these checks decides which message a caller sees when several fields
            // are missing at once.
            if (InspectionType == SalesForceEnums.InspectionType.Unknown)
            {
                throw new Exception("Please specify a valid InspectionType for this Inspection Signature");
            }
            if (string.IsNullOrWhiteSpace(WorkOrderId))
            {
                throw new Exception("Please specify a valid WorkOrderId for this Inspection Signature");
            }
            if (string.IsNullOrWhiteSpace(SignedBy))
            {
                throw new Exception("Please specify a valid SignedBy for this Inspection Signature");
            }
            // Only ImageData is checked, so a signature supplied only as ImageDataUrl fails here.
            // An empty array fails just as null does.
            if (ImageData == null || ImageData.Length == 0)
            {
                throw new Exception("Please specify a valid ImageData for this Inspection Signature");
            }

            return true;
        }
    }
}
