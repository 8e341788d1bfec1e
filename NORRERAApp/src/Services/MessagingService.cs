/*
 * Wraps the server's messaging endpoints: listing conversations, a conversation's messages and
 * contacts, sending a reply and starting a new conversation. Each public method builds an
 * anonymous body with the stored session token and identifiers, appends an endpoint segment to
 * Resource, and posts it through the inherited Execute, which returns a GenericResponse of the
 * requested type. Every method catches any exception and returns null instead, so callers must
 * null-check the result before reading it.
 */
using Garledor.Core.Models;
using Garledor.Core.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using NORRERA.App.Helpers;
using NORRERA.App.Models;
using NORRERA.Config;

namespace NORRERA.App.Services
{
    public class MessagingService : FlurlService<MessagingService, Conversation>
    {

        protected override string BaseUrl => AppConfig.BaseUrl;

        protected override Dictionary<string, string> Headers
        {
            get
            {
                // A new dictionary is built on every read, so changes made by a caller do not
                // persist between requests.
                var headers = new Dictionary<string, string>();
                headers.Add("Accept", "application/json");
                return headers;
            }
        }

        protected override string Resource => "mensajes/";

        public async Task<GenericResponse<ModelOffset<Conversation>>> GetConversations(string representantId, int _offset = 0)
        {
            // Anonymous property names become the body's keys, so the server receives the offset
            // under the key "_offset"; the default of 0 requests the first page.
            var body = new
            {
                token = Settings.Token,
                representante_id = representantId,
                _offset
            };

            // Relative to BaseUrl, this gives the path "mensajes/conversaciones/".
            string uri = Resource + "conversaciones/";

            try
            {
                return await Execute<ModelOffset<Conversation>, object>(uri, HttpMethod.Post, body);
            }
            catch (Exception ex)
            {
                // A null result means an exception was thrown, not that the server returned no
                // data.
                return null;
            }
        }

        public async Task<GenericResponse<ModelOffset<Message>>> GetConversation(string representantId,string conversationId, int _offset = 0)
        {
            var body = new
            {
                token = Settings.Token,
                representante_id = representantId,
                conversacion_id = conversationId,
                _offset
            };

            string uri = Resource + "conversacion/";

            try
            {
                return await Execute<ModelOffset<Message>, object>(uri, HttpMethod.Post, body);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<GenericResponse<Dictionary<string,string>>> SendMessage(string conversationId, string message)
        {
            // Unlike the other methods, the representative id comes from Settings rather than from
            // a parameter.
            var body = new
            {
                token = Settings.Token,
                conversacion_id = conversationId,
                representante_id = Settings.RepresentantID,
                message
            };

            string uri = Resource + "responder/";

            try
            {
                return await Execute<Dictionary<string,string>, object>(uri, HttpMethod.Post, body);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<GenericResponse<Dictionary<string, string>>> CreateConversation(string representantId, string contactId,string message)
        {
            // The member id is taken from Settings.StudentID, and the contactId parameter is sent
            // under the key autenticador_id.
            var body = new
            {
                token = Settings.Token,
                representante_id = representantId,
                member_id = Settings.StudentID,
                autenticador_id = contactId,
                message
            };

            string uri = Resource + "crear/";

            try
            {
                return await Execute<Dictionary<string, string>, object>(uri, HttpMethod.Post, body);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<GenericResponse<ModelOffset<User>>> GetContacts(string representantId, int _offset = 0, string queryPath = null)
        {
            // The @ prefix does not reach the key name, which is "query"; it carries queryPath,
            // which is null unless a filter is passed.
            var body = new
            {
                token = Settings.Token,
                representante_id = representantId,
                _offset,
                @query = queryPath
            };

            string uri = Resource + "contactos/";

            try
            {
                return await Execute<ModelOffset<User>, object>(uri, HttpMethod.Post, body);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

    }
}
