using Garledor.Core.Dependencies.Analytics;
using Xamarin.Forms;

namespace Garledor.Core.Services
{
    /// <summary>
    /// Hands the tracking on to the IAnalytics that DependencyService holds, when one is registered.
    /// </summary>
    public class AnalyticsService : IAnalytics
    {
        public void TrackScreen(AnalyticsScreen analyticsScreen)
        {
            DependencyService.Get<IAnalytics>()?.TrackScreen(analyticsScreen);
        }

        public void TrackEvent(AnalyticsEvent analyticsEvent)
        {
            DependencyService.Get<IAnalytics>()?.TrackEvent(analyticsEvent);
        }

        public void TrackSocialEvent(AnalyticsSocial analyticsSocial)
        {
            DependencyService.Get<IAnalytics>()?.TrackSocialEvent(analyticsSocial);
        }
    }
}
