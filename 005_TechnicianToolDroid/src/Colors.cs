using Android.Graphics;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// The app's colours for Android views, with the values of the core's palette where the names
    /// meet (TalsaTixGreen, LightGray, GreyText, Red).
    /// </summary>
    public static class Colors
    {
        public static Color TalsaTixGreen = Color.Rgb(80, 184, 72);
        public static Color LightGray = Color.Rgb(221, 221, 221);
        public static Color MediumGray = Color.Rgb(159, 159, 159);
        public static Color GreyText = Color.Rgb(180, 180, 180);
        public static Color Red = Color.Rgb(237, 28, 36);
        public static Color InvalidInput = Color.Rgb(237, 28, 36);
        public static Color Light = Color.Rgb(255, 255, 255);
        public static Color Transparent2 = Color.Transparent;
    }
}
