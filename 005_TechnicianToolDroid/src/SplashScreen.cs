using Android.App;
using MvvmCross.Droid.Views;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// The launcher: runs Setup, then the app's start, which opens the login screen.
    /// </summary>
    [Activity(MainLauncher = true, NoHistory = true, Theme = "@style/_TalsaTixNoBar")]
    public class SplashScreen : MvxSplashScreenActivity
    {
    }
}
