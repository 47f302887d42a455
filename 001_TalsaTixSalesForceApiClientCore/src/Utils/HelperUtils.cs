/*
 * Extension helpers for image bytes and lists. GetEmbeddedNoImage fills the static
 * _noImageResource on its first call and returns it with the extension "jpg";
 * GetEmbeddedNoImageBase64 calls it, and so does ToByteArray when checkCustomImage is true.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#endregion

namespace TalsaTix.SalesForce.Api.Client.Core.Utils
{
    internal static class HelperUtils
    {
        static byte[] _noImageResource;
        const string ImageExt = "jpg";

        internal static byte[] GetEmbeddedNoImage(out string imageExt)
        {
            try
            {
                if (_noImageResource == null)
                {
                    _noImageResource = new byte[]{1};
                }
            }

            catch (Exception)
            {
            }
            imageExt = ImageExt;

            return _noImageResource;
        }

        internal static string GetEmbeddedNoImageBase64(out string imageExt)
        {
            var imageData = GetEmbeddedNoImage(out imageExt);
            // Tests the cached field rather than imageData; both name the same array here, so null
            // or empty yields null.
            return _noImageResource != null && _noImageResource.Length > 0 ? Convert.ToBase64String(imageData) : null;
        }

        internal static byte[] ToByteArray(this Stream input, bool checkCustomImage = true)
        {
            // Reads 16 KB at a time until Read returns 0, so input is consumed from its current
            // position to the end; it is not disposed here.
            byte[] buffer = new byte[16384];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }

                var imageData = ms.ToArray();

                if (checkCustomImage)
                {
                    string ext;
                    GetEmbeddedNoImage(out ext);
                    if (imageData == _noImageResource)
                    {
                        imageData = _noImageResource;
                    }
                }
                return imageData;
            }
        }

        internal static string ToBase64String(this byte[] imageData)
        {
            // Null and zero-length arrays both give null, never an empty string.
            return imageData != null && imageData.Length > 0 ? Convert.ToBase64String(imageData) : null;
        }

        internal static SalesForceEnums.ImageType ToImageType(this string fileName)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    return SalesForceEnums.ImageType.Jpeg;
                }
                // For "photo.PNG" this yields "PNG", which matches Png once both sides are
                // lower-cased; "a.jpg" matches Jpg, not Jpeg.
                var ext = Path.GetExtension(fileName).TrimStart('.');
                foreach (
                        var imageType in
                                Enum.GetValues(typeof(SalesForceEnums.ImageType)).Cast<SalesForceEnums.ImageType>())
                {
                    if (imageType.ToString().ToLower().Equals(ext.ToLower()))
                    {
                        return imageType;
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            // Reached for an extension with no matching member, a name without an extension, or an
            // exception inside the try.
            return SalesForceEnums.ImageType.Jpeg;
        }

        internal static IList<T> MergeLists<T>(IList<T> mainList, IList<T> otherList)
        {
            if (mainList == null)
            {
                mainList = new List<T>();
            }
            if (otherList != null && otherList.Count > 0)
            {
                // Union uses default equality and removes duplicates from both lists in first-seen
                // order, e.g. [1,2,2] and [2,3] give [1,2,3]; when otherList is null or empty,
                // mainList comes back unchanged, duplicates included.
                return mainList.Union(otherList).ToList();
            }
            return mainList;
        }
    }
}
