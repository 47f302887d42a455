/*
 * Turns a communications log entry into a readable status line, using a status name and a request
 * flag. A first switch picks a title from the flag. A second switch builds the sentence from the
 * status name within that flag's group. For completed odometer or engine hour commands, a helper
 * formats the offset value. Unknown flags and status names give an empty string rather than an
 * error.
 */
using System;
using System.Linq;
namespace TechnicianTool.Core.Converters
{
    public static class CommsLogConverter
    {
        /// <summary>
        /// Gets the message status for type.
        /// </summary>
        /// <returns>The message status for type.</returns>
        /// <param name="messageToConvert">Message to convert.</param>
        /// <param name="requestFlag">Request flag.</param>
        /// <param name="unitsValue">Units value.</param>
        public static string GetMessageStatusForType(string messageToConvert, byte requestFlag, string unitsValue = "0", string distanceUnits = "km")
        {
            // Flags 1, 2 and 4 name file transfers, and 32 and 64 name commands. The title comes
            // from LanguageResolver and is reused in the status text below.
            string displayTitle = "";
            switch (requestFlag)
            {
                case 1:
                    displayTitle = LanguageResolver.FirmwarePackage;
                    break;
                case 2:
                    displayTitle = LanguageResolver.ConfigurationFile;
                    break;
                case 4:
                    displayTitle = LanguageResolver.SettingsFile;
                    break;
                case 32:
                    displayTitle = LanguageResolver.OdometerCommand;
                    break;
                case 64:
                    displayTitle = LanguageResolver.EngineHoursCommand;
                    break;
                // Flag 3 shares the default case, so its title stays empty. The second switch has
                // no case for it either, so the method returns an empty string.
                case 3:
                default:
                    break;
            }

            string messageStatus = "";
            // Flags 32 and 64 accept more status names than 1, 2 and 4, such as Pending, Sent,
            // Failed and Cancelled. A status not listed for the flag's group leaves the result
            // empty.
            switch (requestFlag)
            {
                case 1:
                case 2:
                case 4:
                    switch (messageToConvert)
                    {
                        case "Created":
                            messageStatus = $"{displayTitle} loaded from database";
                            break;
                        case "SentAwaitingResponse":
                            messageStatus = $"Waiting for unit to connect";
                            break;
                        case "Acknowledged":
                            // The title is lowercased because it sits mid-sentence here. This case
                            // and its twin below are the only ones that change the title.
                            displayTitle = displayTitle.ToLowerInvariant();
                            messageStatus = $"Notifying unit of new {displayTitle}";
                            break;
                        case "Complete":
                            messageStatus = $"{displayTitle} transfer completed successfully";
                            break;
                        default:
                            break;
                    }
                    break;
                case 32:
                case 64:
                    switch (messageToConvert)
                    {
                        case "Created":
                            messageStatus = $"{displayTitle} queued";
                            break;
                        case "Pending":
                            messageStatus = $"{displayTitle} pending";
                            break;
                        case "Sent":
                        case "SentAwaitingResponse":
                            messageStatus = $"Waiting for unit to connect";
                            break;
                        case "Acknowledged":
                            displayTitle = displayTitle.ToLowerInvariant();
                            messageStatus = $"Notifying unit of new {displayTitle}";
                            break;
                        case "Complete":
                        case "Completed":
                            // unitsValue is read as seconds for flag 64 and as meters for flag 32,
                            // so the same parameter carries different units.
                            if (requestFlag == 64)
                            {
                                messageStatus = $"{displayTitle} with an offset value of " +
                                                $"{GetEngineHours(unitsValue)} hours sent successfully";
                            }
                            else
                            {
                                messageStatus = $"{displayTitle} with an offset value of " +
                                $"{GetDistanceandUnit(unitsValue, distanceUnits)} sent successfully";
                            }

                            break;
                        case "Failed":
                        case "SendFailed":
                            messageStatus = $"{displayTitle} transfer failed";
                            break;
                        case "Cancelled":
                            messageStatus = $"{displayTitle} transfer cancelled";
                            break;
                        default:
                            break;
                    }
                    break;
            }

            return messageStatus;
        }

        /// <summary>
        /// Returns an empty string for null. Any other input goes through a parse that never
        /// throws.
        /// </summary>
        static string GetEngineHours(string enginesecs)
        {
            if (enginesecs == null)
            {
                return string.Empty;
            }
            else
            {
                // A failed parse leaves docnum at 0, so text like "abc" gives 00:00:00 rather than
                // an error.
                double.TryParse(enginesecs, out var docnum);
                var time = TimeSpan.FromSeconds(docnum);
                // The hours part is TotalHours cut to an int, while mm and ss come from the
                // TimeSpan itself, so whole days fold into the hours. For example, 90061 seconds
                // is 1 day 1:01:01 and shows as 25:01:01.
                return ((int)time.TotalHours).ToString("00") + ":" + time.ToString(@"mm\:ss");
            }
        }
        /// <summary>
        /// Treats the input as meters and returns the distance in distanceUnit with the unit name
        /// appended. Null gives an empty string, and text that fails to parse counts as 0.
        /// </summary>
        static string GetDistanceandUnit(string meters, string distanceUnit)
        {
            if (meters == null)
            {
                return "";
            }
            else
            {
                double.TryParse(meters, out var docnum);
                // Meters are divided by 1000 and rounded to 2 places before conversion from km, so
                // "12340" becomes 12.34 km. The "#.#" format then shows at most one decimal.
                return UnitOfMeasureConverter.ConvertValue(Math.Round((docnum / 1000), 2, MidpointRounding.AwayFromZero), "km", distanceUnit, 2).ToString("#.#") + " " + distanceUnit;
            }

        }
    }

}
