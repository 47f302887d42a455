namespace TechnicianTool.Core
{
    /// <summary>
    /// None is 0, so it is the default value.
    /// </summary>
    public enum NavigationIcon
    {
        None,
        Menu,
        Back,
        /// <summary>
        /// The asset menu screens' icons.
        /// </summary>
        BackGreen,
        Disabled,
        Filter,
        LocationSite,
        Plus
    }
}
