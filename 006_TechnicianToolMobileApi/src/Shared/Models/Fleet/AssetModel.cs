/*
 * Describes a vehicle asset: its registration, make, model, VIN, colour, image URL and image size,
 * and its organisation and site names. Year is held as text. FmVehicleId is nullable and stays
 * null when the asset has no such id.
 */
namespace TechnicianTool.Mobile.Api.Shared.Models.Fleet
{
    public class AssetModel
    {
        
        public long Id { get; set; }

        public string Description { get; set; }

        public string RegistrationNumber { get; set; }

        public string Make { get; set; }

        public string Model { get; set; }

        public string Year { get; set; }

        public string VinNumber { get; set; }

        public string Colour { get; set; }

        public string ImageUrl { get; set; }

        /// <summary>
        /// The field name ImageWith matches the width field on AssetImageUploadRequest.
        /// </summary>
        public int ImageWith { get; set; }

        public int ImageHeight { get; set; }

        public bool Selected { get; set; }

        public string Organisation { get; set; }

        public string Site { get; set; }

        public int? FmVehicleId { get; set; }
    }
}
