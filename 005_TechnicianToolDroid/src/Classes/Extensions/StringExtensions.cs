using Android.Graphics;
using Android.Media;
using System;
using TechnicianTool.Core;

namespace TechnicianTool.Droid.Classes.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Returns null when decoding or reading EXIF fails, after reporting the error.
        /// </summary>
        public static Bitmap LoadAndResizeBitmap(this string fileName, int width, int height)
        {
            try
            {
                // First we get the the dimensions of the file on disk
                BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
                // With InJustDecodeBounds set, no pixels are decoded; only OutWidth and OutHeight
                // are filled in.
                Bitmap bitmap = BitmapFactory.DecodeFile(fileName, options);

                // Next we calculate the ratio that we need to resize the image by
                // in order to fit the requested dimensions.
                int outHeight = options.OutHeight;
                int outWidth = options.OutWidth;
                int inSampleSize = 1;

                // The sample size divides the shorter side by its target and is at least 2 once
                // either limit is exceeded. For example, a 4000x3000 file with a 1000x1000 target
                // gets 3000/1000 = 3.
                if (outHeight > height || outWidth > width)
                {
                    if (outWidth > outHeight)
                    {
                        // Integer division truncates, so the result can still be larger than the
                        // requested size.
                        inSampleSize = outHeight / height <= 1 ? 2 : outHeight / height;
                    }
                    else
                    {
                        inSampleSize = outWidth / width <= 1 ? 2 : outWidth / width;
                    }
                }
                Matrix matrix = new Matrix();
                ExifInterface exif = new ExifInterface(fileName);
                var orientation = exif.GetAttribute(ExifInterface.TagOrientation);
                // Now we will load the image and have BitmapFactory resize it for us.
                options.InSampleSize = inSampleSize;
                options.InJustDecodeBounds = false;

                var resizedBitmap = BitmapFactory.DecodeFile(fileName, options);
                // Orientations "6", "3" and "8" are rotated 90, 180 and 270 degrees clockwise;
                // every other value, including a missing tag, is left as decoded.
                switch (orientation)
                {
                    case "1": //Portrait
                        break;
                    case "6": //Landscape
                        matrix.PreRotate(90);
                        resizedBitmap = Bitmap.CreateBitmap(resizedBitmap, 0, 0, resizedBitmap.Width, resizedBitmap.Height, matrix, false);
                        matrix.Dispose();
                        matrix = null;
                        break;
                    case "3":
                    case "8":
                        matrix.PreRotate(orientation == "3" ? 180 : 270);
                        resizedBitmap = Bitmap.CreateBitmap(resizedBitmap, 0, 0, resizedBitmap.Width, resizedBitmap.Height, matrix, false);
                        matrix.Dispose();
                        matrix = null;
                        break;
                    default:
                        break;
                }

                return resizedBitmap;
            }
            catch (Exception e)
            {
                ErrorHandler.HandleError(e);
                return null;
            }
        }
    }
}
