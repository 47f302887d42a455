namespace TechnicianTool.Core.Interfaces
{
    /// <summary>
    /// Describes information that can be displayed on a pin.
    /// <remarks>
    /// We have used a interface to make this easily extensible in the future, but the pins
    /// do only care about the most basic info.
    /// </remarks>
    /// </summary>
    public interface IMapPinInfo
    {
        /// <summary>
        /// Radius is given as a double, but its unit is not stated here.
        /// </summary>
        string Title { get; }
        string Description { get; }
        double Latitude { get; }
        double Longitude { get; }
        double Radius { get; }
    }
}
