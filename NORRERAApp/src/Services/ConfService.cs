/*
 * Sends configuration requests to the "conf/" resource: it fetches the service list for a
 * representative and student pair, switches push notifications on or off, and changes the
 * language. Each method places Settings.Token alongside its own fields in an anonymous body, posts
 * it through the inherited Execute to a path under Resource, and returns the typed response. A
 * thrown exception yields null, so callers receive null instead of an error.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Garledor.Core.Models;
using Garledor.Core.Services;
using NORRERA.App.Helpers;
using NORRERA.App.Models;
using NORRERA.Config;
using System.Net.Http;

namespace NORRERA.App.Services {
	public class ConfService : FlurlService<ConfService, NORRERA.App.Models.Service>
    {
		// =========================================================================
        protected override string BaseUrl => AppConfig.BaseUrl;
        // =========================================================================
        protected override Dictionary<string,string> Headers => new Dictionary<string, string> 
		{
			{"Accept","application/json"},
		};
		// =========================================================================
        protected override string Resource => "conf/";
        // =========================================================================

        /// <summary>
        /// ConPanel service
        /// </summary>
        /// <returns>User panel</returns>
        public async Task<GenericResponse<List<Models.Service>>> PanelConfig(string representantId, string studentId)
        {
            // The body names these values _idrepresentante and _idestudiante, not by the C#
            // parameter names, so renaming the parameters leaves the field names unchanged.
            var model = new
            {
                t = Settings.Token,
                _idrepresentante = representantId,
                _idestudiante = studentId
            };

            var pathfunc = $"{Resource}servicios/";

            try
            {
                var result = await Execute<List<Models.Service>, object>(pathfunc, HttpMethod.Post, model);
                return result;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// ActivatePushNotifications service
        /// </summary>
        /// <returns>Model with status</returns>
        public async Task<GenericResponse<Dictionary<string, string>>> ActivatePushNotifications(bool isActivated)
        {
            // estado carries the flag exactly as passed, so the same endpoint handles both turning
            // notifications on (true) and off (false).
            var model = new
            {
                t = Settings.Token,
                estado = isActivated
            };

            var pathfunc = $"{Resource}cambiarEstadoNotificaciones/";

            try
            {
                // The reply is typed as a string-to-string dictionary, so callers read status
                // values by key rather than through a model.
                var result = await Execute<Dictionary<string, string>, object>(pathfunc, HttpMethod.Post, model);
                return result;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public async Task<GenericResponse<Dictionary<string, string>>> ChangeLanguage(string languageId)
        {
            // The language goes out as a string named idioma, while Login sends its language as an
            // int named _ididioma.
            var model = new
            {
                t = Settings.Token,
                idioma = languageId,
            };

            var pathfunc = $"{Resource}cambiarIdioma/";

            try
            {
                var result = await Execute<Dictionary<string, string>, object>(pathfunc, HttpMethod.Post, model);
                return result;
            }
            catch (Exception e)
            {
                return null;
            }
        }
    }
}
