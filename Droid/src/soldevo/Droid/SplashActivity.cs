/*
 * Launcher activity shown with the splash theme. It immediately starts MainActivity, and NoHistory
 * keeps the splash off the back stack, so Back never returns to it.
 */
using Android.App;
using Android.OS;

namespace soldevo.Droid
{

    [Activity(Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true,
        ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation
        | global::Android.Content.PM.ConfigChanges.ScreenSize,
        ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait
    )]
   public class SplashActivity  : Activity
    {

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);     
            
            // Start activity
            StartActivity(typeof(NORRERA.Droid.MainActivity));
        }
        
    }
}
