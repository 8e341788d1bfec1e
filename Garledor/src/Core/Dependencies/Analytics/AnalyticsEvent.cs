/*
 * Data for one tracked event: category, action, label, integer value and parameters keyed by
 * dimension.
 */
using System.Collections.Generic;

namespace Garledor.Core.Dependencies.Analytics
{
    public class AnalyticsEvent {
        public string Category;
        public string Action;
        public string Label;
        public int Value;
        public Dictionary<AnalyticsParameters, string> Parameters;
    }
}
