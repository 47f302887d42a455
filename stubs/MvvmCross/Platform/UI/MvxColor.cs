// Stand-in for MvvmCross 5's platform-neutral UI types (MvvmCross.Platform.UI): MvxColor, MvxColors, MvxVisibility.
namespace MvvmCross.Platform.UI
{
    /// <summary>
    /// A colour as red, green, blue and alpha; a class, so == compares references.
    /// </summary>
    public class MvxColor
    {
        public MvxColor(int argb)
        {
            ARGB = argb;
        }

        public MvxColor(int red, int green, int blue, int alpha = 255)
            : this(((alpha & 0xFF) << 24) | ((red & 0xFF) << 16) | ((green & 0xFF) << 8) | (blue & 0xFF))
        {
        }

        public int ARGB { get; }

        public int A => (ARGB >> 24) & 0xFF;

        public int R => (ARGB >> 16) & 0xFF;

        public int G => (ARGB >> 8) & 0xFF;

        public int B => ARGB & 0xFF;

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    public static class MvxColors
    {
        public static readonly MvxColor Transparent = new MvxColor(0, 0, 0, 0);
    }

    public enum MvxVisibility
    {
        Visible,
        Hidden,
        Collapsed
    }
}
