/*
 * Its only member, Server, is explicitly 1, so the zero value has no name.
 */
namespace TechnicianTool.Core
{
    public enum SettingUpdateType
    {
        Server = 1
    }
}
