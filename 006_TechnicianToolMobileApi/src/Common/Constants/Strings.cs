namespace TechnicianTool.Mobile.Api.Common.Constants
{
    /// <summary>
    /// Being const, this text is compiled into every assembly that uses it.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// The driver not identified
        /// </summary>
        public const string Driver_Not_Identified = "Driver not identified";
    }
}
