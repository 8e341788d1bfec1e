/*
 * Field-level attribute that holds the data for one analytics event in public fields and builds an
 * AnalyticsEvent from them on request.
 */
using System.Collections.Generic;
using Garledor.Core.Dependencies.Analytics;

namespace Garledor.Core.Attributes
{

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class AnalyticsTrackEventAttribute : System.Attribute
    {
        public string Category;
        public string Action;
        public string Label;
        public int Value;
        public string[] Parameters;
        /// <summary>
        /// Copies Category, Action, Label and Value into a new event; the event's Parameters starts
        /// as a new empty dictionary, apart from the string array field.
        /// </summary>
        public AnalyticsEvent GetAnalyticsEvent()
        {
            return new AnalyticsEvent()
            {
                Category = Category,
                Action = Action,
                Label = Label,
                Value = Value,
                Parameters = new Dictionary<AnalyticsParameters, string>()
            };
        }
    }
}
