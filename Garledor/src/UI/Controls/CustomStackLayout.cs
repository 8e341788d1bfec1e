/*
 * A StackLayout with corner radius, border colour and width as plain, non-bindable properties.
 */
using Xamarin.Forms;

namespace Garledor.UI.Controls
{
    public class CustomStackLayout : StackLayout
    {
        public double CornerRadius { get; set; }

        public Color BorderColor { get; set; }

        public double BorderWidth { get; set; }
    }
}
