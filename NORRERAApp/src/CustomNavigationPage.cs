/*
 * A NavigationPage subclass that only forwards its root page to the base constructor.
 */
using Xamarin.Forms;

namespace NORRERA.App
{
	public class CustomNavigationPage : NavigationPage
    {
        public CustomNavigationPage(Page root) : base(root){}		
    }
}
