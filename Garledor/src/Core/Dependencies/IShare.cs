/*
 * Shares text content under a title through the platform.
 */
namespace Garledor.Core.Dependencies
{
    public interface IShare
    {
        void Share(string content, string title);
    }
}
