using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Garledor.Core.Dependencies;
using Com.OneSignal;

[assembly: Xamarin.Forms.Dependency(typeof(Garledor.Droid.Dependencies.PushNotification))]
namespace Garledor.Droid.Dependencies
{
    /// <summary>
    /// Android implementation of IPushNotification on top of the OneSignal singleton. The ids and
    /// the tags are given once OneSignal's callback has delivered them; the other results only say
    /// that the OneSignal call did not throw.
    /// </summary>
    public class PushNotification : IPushNotification
    {
		public void EnableNotifications(bool isEnabled)
		{
            OneSignal.Current.SetSubscription(isEnabled);
		}

        public async Task<Dictionary<string, string>> GetUserId()
        {
            var playerid = string.Empty;
            var pushtoken = string.Empty;
            var available = new TaskCompletionSource<bool>();

            // The results are copied out of a callback, which OneSignal may invoke later; they are
            // read once it has run.
            OneSignal.Current.IdsAvailable((playerID, pushToken) => {
                playerid = playerID;
                pushtoken = pushToken;
                available.TrySetResult(true);
            });
            await available.Task;

            var dic = new Dictionary<string, string>();

            dic.Add("userID", playerid);
            dic.Add("pushToken", pushtoken);

            return dic;
        }

        public async Task<bool> SetUpTag(string keyTag, string valueTag)
        {
            try {
                // send value
                OneSignal.Current.SendTag(keyTag, valueTag);
                return true;
            } catch(Exception) {
                return false;
            }
        }

        public async Task<bool> SetUpTags(Dictionary<string, string> tags)
        {
            try {
                // A null or empty set of tags counts as success and nothing is sent.
                if (tags is null || tags.Count <= 0) return true;

                // send value
                OneSignal.Current.SendTags(tags);
                return true;
            } catch (Exception) {
                return false;
            }
        }

        public async Task<bool> DeleteAllTags()
        {
            try {
                // delete value
                OneSignal.Current.GetTags((tags) =>
                {
                    // The callback can receive null or an empty dictionary, and then no delete
                    // request is sent.
                    if(!(tags is null) && tags.Count > 0)
                        OneSignal.Current.DeleteTags(tags.Keys.ToList());
                });

                // True only means that the request to fetch tags was made. The deletion may happen
                // later or not at all.
                return true;
            } catch (Exception) {
                return false;
            }
        }

        public async Task<bool> DeleteTag(string keyTag)
        {
            try {
                // delete value
                OneSignal.Current.DeleteTag(keyTag);
                return true;
            } catch (Exception) {
                return false;
            }
        }

        public async Task<Dictionary<string, string>> GetTags()
        {
            var currentTags = new Dictionary<string, string>();
            var received = new TaskCompletionSource<bool>();

            try {
                // Get all tags and his values
                OneSignal.Current.GetTags((tags) => {
                    // Tags are copied in when the callback runs, which the result waits for.
                    // Duplicate keys keep their first value.
                    if (!(tags is null) && tags.Count > 0) {
                        // Get current values
                        foreach (var tag in tags) {

                            // Validate if not exist tag
                            if (!currentTags.ContainsKey(tag.Key))
                            {
                                // Add tag
                                currentTags.Add(tag.Key, tag.Value.ToString());
                            }

                        }
                    }
                    received.TrySetResult(true);
                });

                await received.Task;
                return currentTags;
            } catch (Exception) {
                return new Dictionary<string, string>();
            }
        }        
    }
}
