/*
 * Hosts the Forms app: it sets the tab and toolbar layouts, initializes Xamarin.Forms and loads
 * NorreraApp. On stop it marks the app as asleep, and on destroy it marks the main page as
 * inactive.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using Garledor.Droid;
using NORRERA.App.Pages;

namespace NORRERA.Droid
{
    /// <summary>
    /// The activity is locked to portrait and handles orientation and screen-size changes itself,
    /// so they do not recreate it. SingleTask keeps a single instance.
    /// </summary>
    [Activity(
        Theme = "@style/MyTheme", 
        Label = "NORRERA App", 
        Icon = "@drawable/icon",       
        ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation
        | global::Android.Content.PM.ConfigChanges.ScreenSize,
        ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait,
        LaunchMode = global::Android.Content.PM.LaunchMode.SingleTask
    )]
    public class MainActivity : GarledorActivity
    {
        private static string TAG = "Notification";

        protected override void OnCreate(Bundle bundle)
        {
            // These resources are assigned before base.OnCreate, so it runs with them already set.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            IDTabLayout = Resource.Id.my_sliding_tabs;

            base.OnCreate(bundle);

            // Forms must be initialized before LoadApplication creates the app.
            global::Xamarin.Forms.Forms.Init(this, bundle);
            LoadApplication(new NORRERA.App.NorreraApp());
        }

        protected override void OnStop()
        {
            base.OnStop();

            NORRERA.App.NorreraApp.IsSleep = true;            
        }
        
        protected override void OnDestroy()
        {
            try
            {
                // OnActive is cleared before base.OnDestroy runs. Any exception here is swallowed.
                MainPage.OnActive = false;
                base.OnDestroy();
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }
    }
}
