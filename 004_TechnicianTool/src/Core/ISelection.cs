/*
 * Describes a selectable list entry with breadcrumb text and an "all" option flag.
 */
namespace TechnicianTool.Core
{
    public interface ISelection
    {
        void GetSiteName();

        bool HasBreadCrumb { get; }

        bool AllOption { get; set; }

        string BreadCrumb { get; set; }
    }
}
