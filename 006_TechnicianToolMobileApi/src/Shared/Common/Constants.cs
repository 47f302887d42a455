/*
 * Holds the shared constants for the mobile API: content types, date patterns, unit symbols,
 * configuration line names, HTTP verbs, request header keys, permission ids and server-list
 * markers. Two properties build a new collection on every read. One gives the permission ids a
 * technician needs to make updates; the other gives the technician role ids. Unit symbols are
 * plain text and are matched by exact string, for example in HelperUtils.Conversion.ConvertTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TechnicianTool.Mobile.Api.Shared.Common
{
    public static class Constants
    {
        public const string JsonContentType = "application/json";
        public const string TextContentType = "text";

        /// <summary>
        /// Each read allocates a new list, so a caller can add or remove entries without affecting
        /// the next caller. All six ids are the update or upload constants from Permissions, so
        /// changing one of them there changes this list at compile time.
        /// </summary>
        public static List<long> TechnicianCanUpdatePermissions
        {
            get
            {
                var technicianCanUpdatePermissions = new List<long>
                    {
                        Permissions.CAN_UPDATE_ASSETS,
                        Permissions.CAN_UPDATE_ORG_SUB_GROUPS,
                        Permissions.CAN_UPLOAD_ASSET_LEVEL_CONFIGS,
                        Permissions.CAN_UPDATE_CONFIG_GROUPS,
                        Permissions.CAN_UPDATE_MOBILE_DEVICE_SETTINGS,
                        Permissions.CAN_UPDATE_MOBILE_DEVICE_APN_DETAILS
                    };
                return technicianCanUpdatePermissions;
            }
        }

        /// <summary>
        /// This set is also rebuilt on every read; being a HashSet, it gives a constant-time
        /// Contains when a role id is checked against these five values.
        /// </summary>
        public static HashSet<Int64> TechnicianRoles
        {
            get
            {
                var technicianRoles = new HashSet<long>
                    {
                        15,16,17,18,19
                    };
                return technicianRoles;
            }
        }

        public static class DateFormats
        {
            //http://msdn.microsoft.com/en-us/library/zdtaw1bw(v=vs.110).aspx
            public const string ISO_DATE_FORMAT_WITH_OFFSET = @"yyyy-MM-ddTHH:mm:sszzz";
            public const string ISO_DATE_FORMAT = @"yyyy-MM-ddTHH:mm:ss";
            public const string ISO_DATE_ONLY_FORMAT = @"yyyy-MM-dd";
        }

        public static class Strings
        {
            public const string Driver_Not_Identified = @"Driver not identified";
        }

        /// <summary>
        /// Unlike its siblings, Unit is a non-static nested class, though it holds only constants.
        /// </summary>
        public class Unit
        {
            public const string Centimetres = @"cm";
            public const string CentimetresPerSecond = @"cm/s";
            public const string CentimetresPerSecondSquared = @"cm/s/s";
            public const string DegreesCelcius = @"°C";
            public const string DegreesFarenheit = @"°F";
            public const string Feet = @"ft";
            public const string FeetPerSecond = @"ft/s";
            public const string Gallons = @"gal";
            public const string GallonsPerHour = @"gal/h";
            public const string GallonsPerHundredKilometres = @"gal/100km";
            public const string GallonsPerHundredMiles = @"gal/100mi";
            public const string Gforce = @"g";
            /// <summary>
            /// Some symbols repeat, so the text alone cannot tell which unit produced it. Gallons
            /// and ImperialGallons are both "gal", MilesPerGallon and MilesPerImperialGallon are
            /// both "mpg", and KilometresPerGallon and KilometresPerImperialGallon are both
            /// "km/gal". The US forms carry " (US)" and stay distinct.
            /// </summary>
            public const string ImperialGallons = @"gal";
            public const string ImperialGallonsPerHundredKilometres = @"gal/100km";
            public const string ImperialGallonsPerHundredMiles = @"gal/100mi";
            public const string Inches = @"in";
            public const string Kilograms = @"kg";
            public const string Kilometres = @"km";
            public const string KilometresPerGallon = @"km/gal";
            public const string KilometresPerHour = @"km/h";
            public const string KilometresPerHourPerSecond = @"km/h/s";
            public const string KilometresPerImperialGallon = @"km/gal";
            public const string KilometresPerLitre = @"km/l";
            public const string KilometresPerUsGallon = @"km/gal (US)";
            public const string LiterPerHour = @"l/h";
            public const string Litres = @"l";
            public const string LitresPerHundredKilometres = @"l/100km";
            public const string LitresPerHundredMetres = @"l/100m";
            public const string LitresPerHundredMiles = @"l/100mi";
            public const string Metres = @"m";
            public const string MetresPerLitre = @"m/l";
            public const string MetresPerMinute = @"m/min";
            public const string MetresPerSecond = @"m/s";
            public const string MetresPerSecondSquared = @"m/s/s";
            public const string Miles = @"mi";
            public const string MilesPerGallon = @"mpg";
            public const string MilesPerHour = @"mph";
            public const string MilesPerHourPerSecond = @"mph/s";
            public const string MilesPerImperialGallon = @"mpg";
            public const string MilesPerLitre = @"mi/l";
            public const string MilesPerUsGallon = @"mpg (US)";
            public const string Millilitres = @"ml";
            public const string Millimetres = @"mm";
            public const string Pounds = @"lb";
            public const string UsGallons = @"gal (US)";
            public const string UsGallonsPerHour = @"gal (US)/h";
            public const string UsGallonsPerHundredKilometres = @"gal (US)/100km";
            public const string UsGallonsPerHundredMiles = @"gal (US)/100mi";
            public const string Yards = @"yd";
            /// <summary>
            /// Hours, Minutes and Seconds are the only symbols ConvertTime accepts; any other pair
            /// makes it throw.
            /// </summary>
            public const string Hours = @"h";
            public const string Minutes = @"min";
            public const string Seconds = @"s";
        }

        /// <summary>
        /// Lines that can exist on a mobile unit configuration group Page
        /// </summary>
        public static class ConfigGroupLines
        {
            /// <summary>
            /// The frequency line keys are lowercase, while the last two connection names are
            /// capitalised; string == is case-sensitive, so values from the two sets do not match
            /// each other without case folding.
            /// </summary>
            public const string FrequencyLineF1 = @"f1";
            public const string FrequencyLineF2 = @"f2";
            public const string FrequencyLineRpm = @"rpm";
            public const string FrequencyLineSpeed = @"speed";
            /// <summary>
            /// Each of these is the lowercased quantity, then " from ", then the lowercased signal
            /// name, e.g. "rpm" + " from " + "rpm signal".
            /// </summary>
            public const string ConnectionRpmFromRPMSignal = "rpm from rpm signal";
            public const string ConnectionSpeedFromSpeedSender = "speed from speed sender";

            public const string ConnectionRmpSignal = @"RPM Signal";
            public const string ConnectionSpeedSender = @"Speed Sender";
        }

        public static class HttpVerbs
        {
            public const string GET = "GET";
            public const string POST = "POST";
            public const string DELETE = "DELETE";
            public const string PUT = "PUT";
        }

        public static class RequestpHeaderKeys
        {
            /// <summary>
            /// Prirator and SalesForce credentials travel in separate headers; the header chosen
            /// depends on the user type.
            /// </summary>
            public const string PriratorAuthTokenKey = "x-auth";
            /// <summary>
            /// The three sf- keys carry a SalesForce token, user id and instance URL side by side,
            /// while the Prirator credential needs only x-auth.
            /// </summary>
            public const string SalesForceAuthTokenKey = "sf-authToken";
            public const string SalesForceUserIdKey = "sf-userId";
            public const string SalesForceInstanceUrlKey = "sf-instanceUrl";
            public const string AccountIdKey = "x-accountid";
        }

        /// <summary>
        /// Prirator Permissions for Mobile app
        /// </summary>
        public static class Permissions
        {
            /// <summary>
            /// The ids are 64-bit constants compared by value; six of them feed
            /// TechnicianCanUpdatePermissions.
            /// </summary>
            public const Int64 CAN_LOGIN_TECHTOOL_MOBILE = 100001007;
            public const Int64 CAN_ACCESS_ASSETS = 400000011;
            public const Int64 CAN_UPDATE_ASSETS = 400000014;
            public const Int64 CAN_ACCESS_ORG_SUB_GROUPS = 300001000;
            public const Int64 CAN_UPDATE_ORG_SUB_GROUPS = 300001001;
            public const Int64 CAN_COMPILE_ASSET_LEVEL_CONFIGS = 520000003;
            public const Int64 CAN_UPLOAD_ASSET_LEVEL_CONFIGS = 520000004;
            public const Int64 CAN_ACCESS_CONFIG_GROUPS = 500000005;
            public const Int64 CAN_UPDATE_CONFIG_GROUPS = 500000025;
            public const Int64 CAN_ACCESS_MOBILE_DEVICE_SETTINGS = 520000010;
            public const Int64 CAN_UPDATE_MOBILE_DEVICE_SETTINGS = 520000011;
            public const Int64 CAN_UPDATE_MOBILE_DEVICE_APN_DETAILS = 500000222;
        }

        public static class ServerListMetaKeys
        {
            /// <summary>
            /// Both markers are lowercase and begin with "#".
            /// </summary>
            public const string Dev = "#dev";
            public const string LightEnabled = "#lightenabled";
        }
    }
}
