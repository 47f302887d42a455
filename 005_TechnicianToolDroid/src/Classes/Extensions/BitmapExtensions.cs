/*
 * Returns a filtered, proportionally scaled copy of a bitmap whose larger side becomes
 * maxImageSize; smaller images are scaled up as well.
 */
using Android.Graphics;
using System;

namespace TechnicianTool.Droid.Classes.Extensions
{
    public static class BitmapExtensions
    {
        public static Bitmap ScaleDownBitmap(this Bitmap originalImage, float maxImageSize = 1000)
        {
            // Example: 4000×3000 gives a ratio of 0.25, so the result is 1000×750.
            float ratio = Math.Min(maxImageSize / originalImage.Width, maxImageSize / originalImage.Height);
            int width = (int)Math.Round(ratio * originalImage.Width);
            int height = (int)Math.Round(ratio * originalImage.Height);
            var filter = true;
            var newBitmap = Bitmap.CreateScaledBitmap(originalImage, width, height, filter);

            return newBitmap;
        }
    }
}
