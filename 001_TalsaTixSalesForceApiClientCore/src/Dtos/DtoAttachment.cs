/*
 * Represents an attachment record and adds views derived from it: an image type from the name, a
 * sort position from the last two characters of the name, and the modification time parsed into a
 * zoned date. Opt-in serialization means only JsonProperty members are read or written, so
 * ImageData and the computed members never appear in JSON. Of the JSON fields, only Name,
 * Description and Body are flagged both updateable and createable, and ParentId is createable
 * only.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using TalsaTix.SalesForce.Api.Client.Core.Attributes;
using TalsaTix.SalesForce.Api.Client.Core.Utils;
// ReSharper disable InconsistentNaming

namespace TalsaTix.SalesForce.Api.Client.Core.Dtos
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DtoAttachment
    {
        internal const string InspectionTypePre = "PreInspection Signature";
        internal const string InspectionTypePost = "PostInspection Signature";
        internal const string InspectionSignedBy = "Signed by : ";

        [JsonProperty(PropertyName = "Id")]
        [DtoUpdateable(false)]
        [DtoCreateable(false)]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "ParentId")]
        [DtoUpdateable(false)]
        [DtoCreateable(true)]
        public string ParentId { get; set; }

        [JsonProperty(PropertyName = "Name")]
        [DtoUpdateable(true)]
        [DtoCreateable(true)]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "Description")]
        [DtoUpdateable(true)]
        [DtoCreateable(true)]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "BodyLength")]
        [DtoUpdateable(false)]
        [DtoCreateable(false)]
        public string BodyLength { get; set; }

        [JsonProperty(PropertyName = "Body")]
        [DtoUpdateable(true)]
        [DtoCreateable(true)]
        public string Body { get; set; }

        [JsonProperty(PropertyName = "CreatedById")]
        [DtoUpdateable(false)]
        [DtoCreateable(false)]
        public string CreatedById { get; set; }
        
        [JsonProperty(PropertyName = "OwnerId")]
        [DtoUpdateable(false)]
        [DtoCreateable(false)]
        public string OwnerId { get; set; }

        [JsonProperty(PropertyName = "LastModifiedDate")]
        [DtoUpdateable(false)]
        [DtoCreateable(false)]
        public string LastModifiedDate { get; set; }

        /// <summary>
        /// This has no JsonProperty, so it is filled and read only in memory.
        /// </summary>
        public byte[] ImageData { get; set; }

        /// <summary>
        /// Recomputed from Name on every read.
        /// </summary>
        public SalesForceEnums.ImageType ImageType => Name.ToImageType();

        /// <summary>
        /// Parses the last two characters of Name as the position. "Photo_07" gives 7, but
        /// "Photo_7" gives 0, because "_7" fails TryParse and parsed stays 0. The next argument is
        /// returned only when Substring throws, which happens when Name is null or shorter than two
        /// characters.
        /// </summary>
        public int Order(int next)
        {
            try
            {
                int.TryParse(Name.Substring(Name.Length - 2), out var parsed);
                return parsed;
            }
            catch (Exception)
            {
                return next;
            }
        }

        public SalesForceZonedDateTime DateModified
        {
            get
            {
                DateTime? dateTime = null;

                try
                {
                    // This first tries the culture-sensitive TryParse. A null LastModifiedDate
                    // makes TryParse return false, and ParseExact then throws, so the caller gets
                    // a default SalesForceZonedDateTime instead of an exception.
                    if (DateTime.TryParse(LastModifiedDate, out var parsed))
                    {
                        dateTime = parsed;
                    }
                }
                catch (Exception)
                {
                    dateTime = null;
                }

                try
                {
                    if (!dateTime.HasValue)
                    {
                        // This fallback only matches text with literal ".000" milliseconds and a
                        // "+0000" offset after the seconds.
                        dateTime = DateTime.ParseExact(LastModifiedDate, @"yyyy-MM-ddTHH:mm:ss.000+0000",
                            CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception)
                {
                    return new SalesForceZonedDateTime();
                }
                

                // dateTime always has a value here, because a failed ParseExact has already
                // returned.
                return dateTime.Value.ToZonedDateTime();
            }
        }
    }
}
