namespace TechnicianTool.Core
{
    /// <summary>
    /// Describes what type the pin is to manage the data in the app.
    /// </summary>
    public enum PinType
    {
        /// <summary>
        /// Just a location pin.
        /// </summary>
        Position,
        /// <summary>
        /// Pin tthat does represent and event like engine on, or off.
        /// </summary>
        Event,
        /// <summary>
        /// A Driver pin, desribing where a driver is for the unit at the moment.
        /// </summary>
        Driver,
        /// <summary>
        /// This is a pin that points to a vehicle
        /// </summary>
        Vehicle,
        /// <summary>
        /// Used to cluster various pins in order to reduce numbers of pins and help declutter the map.
        /// </summary>
        Cluster
    }
}
