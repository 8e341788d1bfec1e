/*
 * Login result handed to callbacks: user id, access token and token expiry time.
 */
using System;

namespace Garledor.Core.Dependencies.Facebook
{
    public class FacebookEvent
    {
        public string UserId { get; set; }

        public string AccessToken { get; set; }

        public DateTime TokenExpiration { get; set; }
    }
}
