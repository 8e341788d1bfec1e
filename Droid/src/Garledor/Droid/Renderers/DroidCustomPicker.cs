/*
 * Android renderer for CustomPicker that copies the element's background color, text color and
 * font size onto the native picker control. The same three settings are applied once when a new
 * element attaches. They are applied again after every property change, so the native view keeps
 * up with later edits.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Garledor.Droid.Renderers;
using Garledor.UI.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using Color = Xamarin.Forms.Color;

[assembly: ExportRenderer(typeof(CustomPicker), typeof(DroidCustomPicker))]
namespace Garledor.Droid.Renderers
{
    public class DroidCustomPicker : Xamarin.Forms.Platform.Android.AppCompat.PickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null || Element == null)
            {
                return;
            }
            var picker = (CustomPicker)Element;
            Control.SetBackgroundColor(Element.BackgroundColor.ToAndroid());
            Control.SetTextColor(picker.TextColor.ToAndroid());
            // FontSize is read as scaled pixels (sp), so the text also scales with the user's
            // system font setting.
            Control.SetTextSize(Android.Util.ComplexUnitType.Sp, (float)picker.FontSize);
            UpdateLayout();
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (this == null)
            {
                return;
            }
            var picker = (CustomPicker)Element;
            Control.SetBackgroundColor(Element.BackgroundColor.ToAndroid());
            Control.SetTextColor(picker.TextColor.ToAndroid());
            Control.SetTextSize(Android.Util.ComplexUnitType.Sp, (float)picker.FontSize);
            UpdateLayout();
        }
    }
}
