/*
 * Requests feed data from the backend: the event types, a list of events for one student with an
 * offset, and a single event. Each method builds an anonymous body that carries the stored token.
 * It appends its route to the "feed/" resource and posts the body through the inherited Execute
 * call. Any exception turns into a null result.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Garledor.Core.Models;
using Garledor.Core.Services;
using NORRERA.App.Helpers;
using NORRERA.App.Models;
using NORRERA.Config;
using System;

namespace NORRERA.App.Services
{
    public class FeedService : FlurlService<FeedService, Events>
    {
        protected override string BaseUrl => AppConfig.BaseUrl;

        protected override Dictionary<string, string> Headers => new Dictionary<string, string>
        {
            {"Accept", "application/json"}
        };

        protected override string Resource => "feed/";

        public async Task<GenericResponse<List<EventType>>> GetEventTypes()
        {

            var body = new
            {
                token = Settings.Token
            };
           
            // The route becomes "feed/tiposEventos/", and it is resolved against the configured
            // base URL.
            var ruta = Resource + "tiposEventos/";
            try
            {
                return await Execute<List<EventType>, object>(ruta, HttpMethod.Post, body);
            }
            catch (Exception)
            {
                // Callers must treat null as a failed request and check for it before reading a
                // response.
                return null;
            }
        }

        public async Task<GenericResponse<ModelOffset<Events>>> GetEvents(string studentId, string typeEvent = null, int _offset = 0)
        {
            // A null or empty typeEvent sends 0. A non-numeric string throws FormatException here,
            // outside the try, so the exception reaches the caller instead of becoming null.
            int _typeEvent = string.IsNullOrEmpty(typeEvent) ? 0 : Convert.ToInt32(typeEvent);

            var bodyEvents = new
            {
                token = Settings.Token,
                hijoId = studentId,
                tipoEvento = _typeEvent,
                offset = _offset

            };

            var ruta = Resource + "eventos/";
            try
            {
                return await Execute<ModelOffset<Events>, object>(ruta, HttpMethod.Post, bodyEvents);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async Task<GenericResponse<Events>> GetEvent(string representantId, string eventId, string eventType)
        {

            var body = new
            {
                token = Settings.Token,
                firebaseId = representantId,
                eventoId = eventId,
                eventoTipo = eventType
            };

            var ruta = Resource + "evento/";
            try
            {
                return await Execute<Events, object>(ruta, HttpMethod.Post, body);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
