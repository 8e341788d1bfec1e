/*
 * Supplies the current CultureInfo to shared code.
 */
using System.Globalization;

namespace Garledor.Core.Dependencies
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
    }
}
