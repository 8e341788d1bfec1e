/*
 * Label subclass adding a plain CornerRadius value that this class never reads.
 */
using Xamarin.Forms;

namespace Garledor.Controls
{
    public class RoundedLabel:Label
    {
        public double CornerRadius { get; set; }
    }
}
