/*
 * Has the same shape as ISimpleListItem, a name plus a selection flag, but is a separate type.
 */
namespace TechnicianTool.Core
{
    public interface ISettingListitem
    {
        bool IsSelected { get; set; }

        string Name { get; set; }
    }
}
