/*
 * Builds a .NET culture from Android's default locale, changing underscores to hyphens; a name
 * .NET does not know gives the invariant culture instead.
 */
using System.Globalization;
using Garledor.Core.Dependencies;
using Garledor.Droid.Dependencies;

[assembly: Xamarin.Forms.Dependency(typeof(Localize))]
namespace Garledor.Droid.Dependencies
{
    /// <summary>
    /// The phone's language, from Android's default locale ("es_ES" becomes "es-ES").
    /// </summary>
    public class Localize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            try
            {
                return new CultureInfo(Java.Util.Locale.Default.ToString().Replace("_", "-"));
            }
            catch (CultureNotFoundException)
            {
                return CultureInfo.InvariantCulture;
            }
        }
    }
}
