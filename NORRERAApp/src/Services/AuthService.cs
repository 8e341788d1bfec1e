/*
 * Posts login and logout requests to the "auth/" resource and returns the LogModel response.
 * Unlike the account and configuration calls, neither body reads Settings.Token. Login sends the
 * credentials, a language id and an optional userid. Logout sends the token that the caller passes
 * in. Any exception from the awaited Execute call yields null instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using Garledor.Core.Models;
using Garledor.Core.Services;
using NORRERA.App.Models;
using NORRERA.Config;

namespace NORRERA.App.Services
{
    public class AuthService : FlurlService<AuthService, ResponseLogin>
    {
        // =========================================================================
        protected override string BaseUrl => AppConfig.BaseUrl;
        // =========================================================================
        protected override Dictionary<string, string> Headers => new Dictionary<string, string>
        {
            { "Accept", "application/json" },
        };
        // =========================================================================
        protected override string Resource => "auth/";
        // =========================================================================

        /// <summary>
        /// Login service
        /// </summary>
        /// <returns>User info</returns>
        public async Task<GenericResponse<LogModel>> Login(string username, string password, int _ididioma, string userid = null)
        {
            // The body has no token field; an integer language id travels with the username and
            // password.
            var model = new
            {
                username = username,
                password = password,
                _ididioma = _ididioma,
                userid = userid,
            };

            var pathfunc = $"{Resource}login/";

            try
            {
                var result = await Execute<LogModel, object>(pathfunc, HttpMethod.Post, model);
                return result;
            }
            catch (Exception e)
            {
                // Catching every exception means callers see null for network, server or parsing
                // failures alike and must check for it.
                return null;
            }
        }

        /// <summary>
        /// Logout Service
        /// </summary>
        public async Task<GenericResponse<LogModel>> Logout(string t)
        {
            // The token comes from the argument rather than Settings.Token, so the caller chooses
            // which token is sent.
            var model = new
            {
                t = t,
            };

            var pathfunc = $"{Resource}logout/";

            try
            {
                var result = await Execute<LogModel, object>(pathfunc, HttpMethod.Post, model);
                return result;
            }
            catch (Exception e)
            {
                return null;
            }
        }
    }
}
