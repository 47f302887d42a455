/*
 * Abstract base that gives derived models a string Id.
 */
namespace TechnicianTool.Mobile.Api.Shared.Models
{
    public abstract class CommonModelBase
    {
        public string Id { get; set; }
    }
}
