/*
 * Has the same members as ISettingListitem, a name and a selection flag, but is a distinct
 * interface.
 */
namespace TechnicianTool.Core
{
    public interface ISimpleListItem
    {
        bool IsSelected { get; set; }

        string Name { get; set; }
    }
}
