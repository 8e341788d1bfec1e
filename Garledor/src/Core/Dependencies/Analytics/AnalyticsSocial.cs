/*
 * Data for one social interaction: source, action, target and parameters keyed by dimension.
 */
using System.Collections.Generic;

namespace Garledor.Core.Dependencies.Analytics
{
    public class AnalyticsSocial {
        public string Source;
        public string Action;
        public string Target;
        public Dictionary<AnalyticsParameters, string> Parameters;
    }
}
