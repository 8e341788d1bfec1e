/*
 * Facebook login contract: read- or write-permission login reports a FacebookEvent through a
 * callback, and that event's user id, token and expiry can be passed on to fetch login data as a
 * string-keyed dictionary.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Garledor.Core.Dependencies.Facebook
{
    public interface IFacebookButton
    {
        void LoginWithReadPermissions(string[] permissions, System.Action<FacebookEvent> callback);

        void LoginWithWritePermissions(string[] permissions, System.Action<FacebookEvent> callback);

        void Logout();

        Task GetFacebookInformationForLogin(string userId, string accessToken, System.DateTime tokenExpiration, System.Action<Dictionary<string, object>> callback);
    }
}
