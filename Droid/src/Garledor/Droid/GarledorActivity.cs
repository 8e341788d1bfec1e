using Android.Content;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace Garledor.Droid
{
    /// <summary>
    /// Base activity of the app: it holds the running activity, as the dependencies reach it, before
    /// the subclass loads the Forms application.
    /// </summary>
    public class GarledorActivity : FormsAppCompatActivity
    {
        public static GarledorActivity Instance;
        public static Context AppContext;
        public static int IDTabLayout;

        protected override void OnCreate(Bundle bundle)
        {
            Instance = this;
            AppContext = this;
            base.OnCreate(bundle);
        }
    }
}
