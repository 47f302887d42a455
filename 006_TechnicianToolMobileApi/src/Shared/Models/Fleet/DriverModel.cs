/*
 * Driver record with a long DriverId and OrgId, a short FmDriverId of the same type as
 * TripModel's, contact details, an image URI and a system-driver flag.
 */
namespace TechnicianTool.Mobile.Api.Shared.Models.Fleet
{
    public class DriverModel
    {
        public long DriverId { get; set; }

        public long OrgId { get; set; }

        public short FmDriverId { get; set; }

        public string Name { get; set; }

        public string ImageUri { get; set; }

        public string EmployeeNumber { get; set; }

        public bool IsSystemDriver { get; set; }

        public string MobileNumber { get; set; }

        public string Email { get; set; }

        public string Country { get; set; }
    }
}
