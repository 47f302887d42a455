/*
 * Shared palette of fixed RGBA colors for the UI, each built as MvxColor(red, green, blue, alpha)
 * with alpha 255, so every color is fully opaque.
 */
using MvvmCross.Platform.UI;

namespace TechnicianTool.Core
{
    public static class Colors
    {
        /// <summary>
        /// These are public static fields, not readonly, so any code can replace a color at runtime
        /// and every later reader sees the new value.
        /// </summary>
        public static MvxColor TalsatixGreen = new MvxColor(80, 184, 72, 255); 
        public static MvxColor TalsaTixGreenDisabled = new MvxColor(188, 228, 185, 255);
        public static MvxColor Grey = new MvxColor(159, 159, 159, 255);
        public static MvxColor Red = new MvxColor(237, 28, 36, 255);
        public static MvxColor GreyText = new MvxColor(180, 180, 180, 255);
        public static MvxColor Primary = new MvxColor(82, 82, 82, 255);
        public static MvxColor LightGrey = new MvxColor(221, 221, 221, 255);
        public static MvxColor White = new MvxColor(255, 255, 255, 255);
        /// <summary>
        /// Same value as TalsatixGreen.
        /// </summary>
        public static MvxColor AccentColor = new MvxColor(80, 184, 72, 255);  
    }
}
