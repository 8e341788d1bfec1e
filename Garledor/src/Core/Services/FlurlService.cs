using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using Garledor.Core.Models;
using Newtonsoft.Json;

namespace Garledor.Core.Services
{
    /// <summary>
    /// Sends a JSON body to BaseUrl + path through Flurl. A 200 gives the body read as the model;
    /// another status gives that status and the raw body in Message; a failed connection throws.
    /// </summary>
    public abstract class FlurlService<TService, TModel> : RestService<TService, TModel> where TService : new()
    {
        protected abstract string BaseUrl { get; }

        protected abstract Dictionary<string, string> Headers { get; }

        protected abstract string Resource { get; }

        protected async Task<GenericResponse<TResult>> Execute<TResult, TBody>(string path, HttpMethod method, TBody body)
        {
            var response = await BaseUrl.AppendPathSegment(path)
                                        .WithHeaders(Headers)
                                        .AllowAnyHttpStatus()
                                        .SendJsonAsync(method, body, Factory.Token);
            var content = await response.Content.ReadAsStringAsync();

            if (response.StatusCode == HttpStatusCode.OK)
                return new GenericResponse<TResult> { Status = HttpStatusCode.OK, Model = JsonConvert.DeserializeObject<TResult>(content) };

            return new GenericResponse<TResult> { Status = response.StatusCode, Message = content };
        }
    }
}
