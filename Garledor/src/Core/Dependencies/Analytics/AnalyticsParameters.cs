/*
 * Dimension keys for analytics parameters; values start at 1, not 0.
 */
namespace Garledor.Core.Dependencies.Analytics
{
    public enum AnalyticsParameters
    {
        Param1 = 1, Param2 = 2
    }
}
