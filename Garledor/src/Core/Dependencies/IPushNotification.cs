/*
 * Push notification contract: turn them on or off, read the user id and tags as string
 * dictionaries, and add or delete tags, singly or in bulk, with success flags.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Garledor.Core.Dependencies
{
    public interface IPushNotification
    {
        void EnableNotifications(bool isEnabled);

        Task<Dictionary<string, string>> GetUserId();

        Task<Dictionary<string, string>> GetTags();

        Task<bool> SetUpTag(string keyTag, string valueTag);

        Task<bool> SetUpTags(Dictionary<string, string> tags);

        Task<bool> DeleteTag(string keyTag);

        Task<bool> DeleteAllTags();
    }
}
