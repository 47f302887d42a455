/*
 * Profile of one driver within an organisation: ids, a short fleet id, name, image URI, employee
 * number, contact details, country and a system-driver flag.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Fleet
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
