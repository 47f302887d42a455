/*
 * Gives implementing models a settable Id held as a string.
 */
namespace TechnicianTool.Mobile.Api.Shared.Models
{
    public interface ICommonModel
    {
        string Id { get; set; }
    }
}
