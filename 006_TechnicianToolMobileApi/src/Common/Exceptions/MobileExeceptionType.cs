namespace TechnicianTool.Mobile.Api.Common.Exceptions
{
    /// <summary>
    /// Enum which represents the different exception types
    /// </summary>
    public enum MobileExeceptionType
    {
        /// <summary>
        /// The general
        /// </summary>
        GeneralException,
        /// <summary>
        /// The validation
        /// </summary>
        ValidationException
    }
}
