namespace TechnicianTool.Mobile.Api.Common.Constants
{
    /// <summary>
    /// The Foxtrot role ids a technician logs in with; the values are the Shared copy's TechnicianRoles set.
    /// </summary>
    public enum PermissionRolesFoxtrot : long
    {
        Can_Access_All_Assets = 15,
        Can_Access_Same_Root_Group_As_Assigned_Org_Group = 16,
        Can_Access_Only_Assigned_Assets = 17,
        Can_Access_Child_OrgGroup_And_Assets_Of_Assigned_OrgGroup = 18,
        Can_Access_Assets_Equal_Or_Above_Assigned_Org_Group = 19
    }
}
