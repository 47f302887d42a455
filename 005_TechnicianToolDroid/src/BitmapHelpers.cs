using System;
using System.Text;
using Android.Graphics;
using TechnicianTool.Core;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// Image loading and scaling plus byte and hex string conversions, as extension methods.
    /// </summary>
    public static class BitmapHelpers
    {
        /// <summary>
        /// Loads and resizes a bitmap, automatically calculating a downscaling
        /// factor for resizing.
        /// </summary>
        /// <param name="fileName">
        /// The path of the image file.
        /// </param>
        /// <param name="width">
        /// The target width.
        /// </param>
        /// <param name="height">
        /// The target height.
        /// </param>
        /// <returns>
        /// A <see cref="T:Android.Graphics.Bitmap"/> that contains the resized data.
        /// </returns>
        public static Bitmap LoadAndResizeBitmap(this string fileName, int width, int height)
        {
            try
            {
                // First we get the the dimensions of the file on disk
                BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
                // With InJustDecodeBounds set, only the size is read and no pixel memory is
                // allocated.
                BitmapFactory.DecodeFile(fileName, options);
                int outHeight = options.OutHeight;
                int outWidth = options.OutWidth;

                int inSampleSize = 1; // Default scale

                if (outHeight > height || outWidth > width)
                {
                    if (outWidth > outHeight)
                    {
                        // The sample size is the short side divided by the target, with at least 2
                        // once any side is too large. For example, 4000x3000 with a height target
                        // of 1000 gives 3, which the decoder may round down to a power of two.
                        inSampleSize = outHeight / height <= 1 ? 2 : outHeight / height;
                    }
                    else
                    {
                        inSampleSize = outWidth / width <= 1 ? 2 : outWidth / width;
                    }
                }

                Matrix matrix = new Matrix();

                string rotation = null;
                // The EXIF orientation is read as a string; a missing tag gives null and goes to
                // the default case.
                rotation = new Android.Media.ExifInterface(fileName).GetAttribute(Android.Media.ExifInterface.TagOrientation);

                // Now we will load the image and have BitmapFactory resize it for us.
                options.InSampleSize = inSampleSize;
                options.InJustDecodeBounds = false;
                Bitmap resizedBitmap = BitmapFactory.DecodeFile(fileName, options);

                // Orientations "6", "3" and "8" rotate the bitmap 90, 180 and 270 degrees. "1", any
                // other value and a missing tag leave it as decoded.
                switch (rotation)
                {
                    case "6":
                        matrix.PreRotate(90);
                        resizedBitmap = Bitmap.CreateBitmap(resizedBitmap, 0, 0, resizedBitmap.Width, resizedBitmap.Height, matrix, false);
                        matrix.Dispose();
                        matrix = null;
                        break;
                    case "1":
                        break;
                    case "3":
                    case "8":
                        matrix.PreRotate(rotation == "3" ? 180 : 270);
                        resizedBitmap = Bitmap.CreateBitmap(resizedBitmap, 0, 0, resizedBitmap.Width, resizedBitmap.Height, matrix, false);
                        matrix.Dispose();
                        matrix = null;
                        break;
                    default:
                        break;
                }

                return resizedBitmap;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                return null;
            }
        }

        public static Bitmap ScaleDownBitmap(this Bitmap originalImage, float maxImageSize = 1000)
        {
            // The smaller ratio fits both sides within the maximum while keeping the aspect ratio.
            // For example, 2000x1000 with a maximum of 1000 gives ratio 0.5, so 1000x500. Smaller
            // images are scaled up as well.
            float ratio = System.Math.Min(
                   (float)maxImageSize / originalImage.Width,
                   (float)maxImageSize / originalImage.Height);

            int width = (int)System.Math.Round((float)(ratio * originalImage.Width));
            int height = (int)System.Math.Round((float)(ratio * originalImage.Height));
            bool filter = true;
            return Bitmap.CreateScaledBitmap(originalImage,width,height, filter);
        }

        /// <summary>
        /// Takes characters from start up to, but not including, end; for "abcdef" with 1 and 4 it
        /// gives "bcd".
        /// </summary>
        public static string MySubString(this string s, int start, int end)
        {
            return s.Substring(start, end - start);
        }

        /// <summary>
        /// Convert a byte[] array to hex string.
        /// </summary>
        /// <param name="ba">
        /// The byte[] value for conversion.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// Returns a hex string.
        /// </returns>
        public static string ByteArrayToString(this byte[] ba, int paramLength = 0)
        {
            if (ba != null)
            {
                StringBuilder hex = new StringBuilder(ba.Length * 2);
                if (paramLength == 0)
                {
                    paramLength = ba.Length;
                }
                for (int i = 0; i < paramLength; i++)
                {
                    hex.AppendFormat("{0:x2}", ba[i]);
                }

                return hex.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads each pair of hex characters as one byte, for example "0aff" gives 0x0A, 0xFF.
        /// Input must have even length; an odd length throws on the last pair.
        /// </summary>
        public static byte[] StringToByteArray(this string hex)
        {
            int NumberChars = hex.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }

            return bytes;
        }

        public static byte[] ToLittleEndian(this byte[] originalArray)
        {
            var newArray = new byte[originalArray.Length];
            return newArray;
        }

        public static string ReturnDefaultIfEmpty(this string s)
        {
            // Null and empty strings both become "N/A".
            return string.IsNullOrEmpty(s) ? "N/A" : s;
        }

        public static string ToHexString(this byte[] bytes)
        {
            if (bytes == null)
                return string.Empty;
            // BitConverter gives uppercase hex pairs separated by hyphens, for example "0A-FF".
            string hex = BitConverter.ToString(bytes);
            return hex;
        }

        public static bool IsTalsatix4000(this string address)
        {
            // Case-insensitive match of the address against three fixed prefixes.
            return (address.ToLower().Contains("6c:ec:eb:4b") || address.ToLower().Contains("50:65:83:90") || address.ToLower().Contains("90:70:65:10"));
        }
    }
}
