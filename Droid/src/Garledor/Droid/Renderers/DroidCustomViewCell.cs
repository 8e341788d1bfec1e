/*
 * Declares a ViewCellRenderer subclass that adds no members, so it behaves exactly like its base
 * renderer.
 */
using Android.Content;
using Android.Widget;
using Android.Graphics.Drawables;
using Garledor.UI.Controls;
using Garledor.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Garledor.Droid.Renderers
{
    public class DroidCustomViewCell : ViewCellRenderer
    {
    }
}
