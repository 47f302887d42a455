/*
 * Id, owning library id and description of one library event.
 */
namespace TechnicianTool.Mobile.Api.Common.Models.Config
{
    public class LibraryEventSummary
    {
        public long Id { get; set; }

        public long LibraryId { get; set; }

        public string Description { get; set; }
    }
}
