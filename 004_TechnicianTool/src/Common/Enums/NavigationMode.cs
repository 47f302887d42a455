namespace TechnicianTool.Common.Enums
{
    /// <summary>
    /// No explicit values, so ToViewModel is 0 and is the default mode.
    /// </summary>
    public enum NavigationMode
    {
        ToViewModel,    /// Navigating to the selection ViewModel
        BackToViewModel,    /// Navigating back from the selections into the main ViewModel
        BackTo = BackToViewModel,
        Back = BackToViewModel
    }
}
