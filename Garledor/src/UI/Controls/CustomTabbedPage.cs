using Xamarin.Forms;

namespace Garledor.UI.Controls
{
    /// <summary>
    /// Tab page whose tabs the platform draws as icons.
    /// </summary>
    public class CustomTabbedPage : TabbedPage { }
}
