/*
 * Subclasses the support library's ActionBarDrawerToggle so that each time the drawer finishes
 * opening or closing, it also raises DrawerOpened or DrawerClosed with empty
 * ActionBarDrawerEventArgs before the base toggle does its own handling.
 */
using System;
using Android.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;

namespace TechnicianTool.Droid
{
    /// <summary>
    /// Drawer toggle of the navigation screen that tells its owner when the drawer has opened or
    /// closed.
    /// </summary>
    public class MyActionBarDrawerToggle : ActionBarDrawerToggle
    {
        public event ActionBarDrawerChangedEventHandler DrawerOpened;
        public event ActionBarDrawerChangedEventHandler DrawerClosed;

        public MyActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
            : base(activity, drawerLayout, openDrawerContentDescRes, closeDrawerContentDescRes)
        {
        }

        /// <summary>
        /// Subscribers run before the base toggle's handling. With no subscriber, the
        /// null-conditional call does nothing.
        /// </summary>
        public override void OnDrawerOpened(View drawerView)
        {
            DrawerOpened?.Invoke(this, new ActionBarDrawerEventArgs());
            base.OnDrawerOpened(drawerView);
        }

        public override void OnDrawerClosed(View drawerView)
        {
            DrawerClosed?.Invoke(this, new ActionBarDrawerEventArgs());
            base.OnDrawerClosed(drawerView);
        }
    }

    public class ActionBarDrawerEventArgs : EventArgs
    {
    }
}
