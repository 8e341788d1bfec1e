/*
 * Contract for an analytics backend that records screen views, events and social interactions.
 */
namespace Garledor.Core.Dependencies.Analytics
{
    public interface IAnalytics
    {
        void TrackScreen(AnalyticsScreen analyticsScreen);

        void TrackEvent(AnalyticsEvent analyticsEvent);

        void TrackSocialEvent(AnalyticsSocial analyticsSocial);
    }
}
