/*
 * Data for one screen view: its name and dimension-keyed parameters.
 */
using System.Collections.Generic;

namespace Garledor.Core.Dependencies.Analytics
{
    public class AnalyticsScreen
    {
        public string Name;
        public Dictionary<AnalyticsParameters, string> Parameters;
    }
}
