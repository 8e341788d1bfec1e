/*
 * Android implementation of the shared tab-customization service, registered through the
 * Xamarin.Forms dependency attribute so shared code can resolve it. One method replaces tab titles
 * on the activity's TabLayout with drawable icons looked up by resource name. The other paints the
 * status bar on Lollipop and later. Both reach the UI through static members of GarledorActivity,
 * so that activity must already exist when they are called.
 */
using Android.App;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using Garledor.Core.Dependencies;
using Garledor.Droid.Dependencies;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Garledor.Droid.Dependencies.CustomizerTab))]
namespace Garledor.Droid.Dependencies
{
    public class CustomizerTab : ICustomizerTab
    {
        public void SetCustomTabs(List<string> listNameResource)
        {
            Context context = GarledorActivity.AppContext as Activity;
            TabLayout tabs = GarledorActivity.Instance.FindViewById<TabLayout>(GarledorActivity.IDTabLayout);
            if (tabs != null)
            {
                // Names map to tabs by index, and a null or empty name leaves that tab untouched:
                // for ["home", "", "cart"], only tabs 0 and 2 get icons.
                for (int i = 0; i < listNameResource.Count; i++)
                {
                    // A failure for one tab is written to the console and the loop carries on with
                    // the next index.
                    try
                    {
                        TabLayout.Tab tab = tabs.GetTabAt(i);
                        if (!string.IsNullOrEmpty(listNameResource.ElementAt(i)))
                        {
                            tab.SetText(string.Empty);
                            tab.SetIcon(context.Resources.GetIdentifier(listNameResource.ElementAt(i), "drawable", context.PackageName));
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
            }
        }

        public void SetStatusBarColor(Xamarin.Forms.Color backcolor)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                // The window must be allowed to draw system bar backgrounds, or the color set on
                // the next line is not shown.
                GarledorActivity.Instance.Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                GarledorActivity.Instance.Window.SetStatusBarColor(backcolor.ToAndroid());
            }
        }
    }
}
