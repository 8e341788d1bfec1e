using Xamarin.Forms;

namespace Garledor.UI.Controls
{
    public class CustomImage : Image
    {
        public Color BorderColor { get; set; }

        public double BorderWidth { get; set; }

        /// <summary>
        /// Image shown while the source loads or when it has none.
        /// </summary>
        public string PlaceHolder { get; set; }

        public double BorderRadius { get; set; }
    }
}
