namespace TechnicianTool.Mobile.Api.Common.Constants
{
    /// <summary>
    /// Standard Prirator constants class
    /// </summary>
    public static class ResourceData
    {
        public static class EntityIdentifier
        {
            /// <summary>
            /// Nesting only groups the names under ResourceData.EntityIdentifier. As consts, the
            /// values are compiled into each caller, so a change needs those callers rebuilt.
            /// </summary>
            public static class DomainNames
            {
                /// <summary>
                /// The assets
                /// </summary>
                public const string ASSETS = "Assets";

                /// <summary>
                /// The devices
                /// </summary>
                public const string DEVICES = "Devices";

                /// <summary>
                /// The people
                /// </summary>
                public const string PEOPLE = "People";

                /// <summary>
                /// The groups
                /// </summary>
                public const string GROUPS = "Groups";
            }//DomainNames
        }//EntityIdentifier

    }//ResourceData
}
