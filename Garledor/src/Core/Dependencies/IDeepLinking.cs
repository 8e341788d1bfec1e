/*
 * Opens a page from deep-link data given as a string-keyed dictionary.
 */
using System.Collections.Generic;

namespace Garledor.Core.Dependencies
{
    public interface IDeepLinking
    {
        void LaunchPage(Dictionary<string, object> data);
    }
}
