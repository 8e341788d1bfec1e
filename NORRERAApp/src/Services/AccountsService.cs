/*
 * Handles account requests under the "cuentas/" resource. Each public method builds an anonymous
 * body carrying Settings.Token, posts it to a path built from Resource through the inherited
 * Execute, and returns the wrapped response. Any exception raised while awaiting that call is
 * swallowed and becomes a null result, so callers must check for null before reading the response.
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

namespace NORRERA.App.Services
{
	public class AccountsService : FlurlService<AccountsService, NORRERA.App.Models.User>
	{
		// =========================================================================
		protected override string BaseUrl => AppConfig.BaseUrl;
		// =========================================================================
		protected override Dictionary<string, string> Headers => new Dictionary<string, string>
		{
			{"Accept", "application/json"},
		};
		// =========================================================================
		protected override string Resource => "cuentas/";
		// =========================================================================

		public async Task<GenericResponse<List<Models.User>>> GetUserInformation()
		{
			// Settings.Token is read each time the method runs, so the request carries whatever
			// token is stored at that moment.
			var model = new
			{
				t = Settings.Token
			};
			var pathfunc = $"{Resource}listar/";

			try
			{
				var result = await Execute<List<Models.User>, object>(pathfunc, HttpMethod.Post, model);
				return result;
			}
			catch (Exception e)
			{
				return null;
			}
		}

        /// <summary>
        /// userid is optional; when the caller omits it, the body still has a userid member, set to
        /// null.
        /// </summary>
        public async Task<GenericResponse<LogModel>> AddAcc(string username, string password, string userid = null) {
			var model = new
			{
				t = Settings.Token,
				username = username,
				password = password,
                userid = userid,
            };

			var pathfunc = $"{Resource}agregar/";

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

		public async Task<GenericResponse<LogModel>> DeleteAcc(string _idcuenta) 
		{
			var model = new
			{
				t = Settings.Token,
				_idcuenta = _idcuenta
			};

			var pathfunc = $"{Resource}eliminar/";

			try
			{
				var result = await Execute<LogModel, object>(pathfunc, HttpMethod.Post, model);
				return result;
			}
			catch (Exception e)
			{
				// A null return here stands for any thrown failure, so a caller cannot tell which
				// step failed.
				return null;
			}

		}
	}
}
