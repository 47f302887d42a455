/*
 * A plain data holder for a menu entry's id, icon id, title, subtitle and visibility.
 */
namespace TechnicianTool.Droid.Views.MenuPage
{
    public class MenuListData
    {
        public int Id;
        public int IconId;
        public string Title;
        public string SubTitle;
        public Visibility Visibility;

        public MenuListData() { }
    }

    /// <summary>
    /// Visible, Invisible and Gone share Android's View visibility numbers; GreyedOut, set to 1, is
    /// an extra state.
    /// </summary>
    public enum Visibility
    {
        Visible = 0,
        GreyedOut = 1,
        Invisible = 4,
        Gone = 8
    }
}
