/*
 * A BoxView with border colour and width as plain, non-bindable properties.
 */
using Xamarin.Forms;

namespace Garledor.UI.Controls
{
    public class CustomBoxView : BoxView
    {
        public Color BorderColor { get; set; }

        public double BorderWidth { get; set; }
    }
}
