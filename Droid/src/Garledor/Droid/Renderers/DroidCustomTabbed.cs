/*
 * Android renderer for CustomTabbedPage that replaces action-bar tab titles with drawable icons
 * whenever the window focus changes. Each child page that has an icon gets its tab text cleared.
 * Its icon is set from the drawable named by the icon file. It also gets a reselect handler that
 * pops that page's navigation stack back to its root.
 */
using System;
using Android.App;
using Android.Content;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Garledor.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Support.Design.Widget;
using Garledor.Droid.Renderers;

[assembly: ExportRenderer(typeof(CustomTabbedPage), typeof(DroidCustomTabbed))]
namespace Garledor.Droid.Renderers
{
    public class DroidCustomTabbed : TabbedRenderer
    {
        /// <summary>
        /// Tabs that already have a reselect handler, so repeated focus changes do not attach a
        /// second one.
        /// </summary>
        readonly System.Collections.Generic.HashSet<ActionBar.Tab> reselectable = new System.Collections.Generic.HashSet<ActionBar.Tab>();

        protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
        {
            base.OnElementChanged(e);
        }

        public override void OnWindowFocusChanged(bool hasWindowFocus)
        {
            ActionBar currentBar = (Context as Activity).ActionBar;
            // Runs on every focus change; each tab gets its reselect handler once.
            if (currentBar.TabCount > 0)
            {
                foreach (var page in Element.Children)
                {
                    if (page.Icon != null)
                    {
                        // The tab is found by the page's position among the children, so pages and
                        // action-bar tabs must be in the same order.
                        int idx = Element.Children.IndexOf(page);
                        ActionBar.Tab tab = currentBar.GetTabAt(idx);
                        tab.SetText(string.Empty);
                        if (reselectable.Add(tab))
                            tab.TabReselected += (sender, e) =>
                            {
                                page.Navigation.PopToRootAsync();
                            };
                        // The icon file name minus ".png" is taken as the drawable name:
                        // "menu.png" resolves the drawable "menu" in the app package.
                        tab.SetIcon(Resources.GetIdentifier(page.Icon.File.Replace(".png", ""), "drawable", Forms.Context.PackageName));
                    }
                }
            }
            base.OnWindowFocusChanged(hasWindowFocus);
        }
    }
}
