/*
 * Wraps a set of POST calls under the "centro/" resource through the FlurlService base class. Each
 * public method builds an anonymous parameter object from the stored Settings.Token plus its own
 * ids and offsets. It appends a sub-path to Resource and passes both to the inherited Execute. Any
 * exception during the call is swallowed and the caller receives null, so callers must check for
 * null as well as read Status. GetTypeDocuments also reshapes the returned list of rows into a
 * name-to-id map.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Garledor.Core.Http;
using Garledor.Core.Models;
using Garledor.Core.Services;
using NORRERA.App.Models;
using NORRERA.App.Helpers;
using NORRERA.Config;



namespace NORRERA.App.Services
{
    public class CentroService : FlurlService<CentroService, Notification>
    {
        protected override string BaseUrl
        {
            get
            {
                return AppConfig.BaseUrl;
            }
        }

        /// <summary>
        /// Builds a new dictionary on every read, so a caller that changes the returned headers
        /// does not affect later requests.
        /// </summary>
        protected override Dictionary<string, string> Headers
        {
            get
            {
                var headers = new Dictionary<string, string>();
                headers.Add("Accept", "application/json");
                return headers;
            }
        }

        protected override string Resource
        {
            get
            {
                return "centro/";
            }
        }

        /// <summary>
        /// Returns null when Execute throws, rather than a GenericResponse with an error status.
        /// </summary>
        public async Task<GenericResponse<ContactInformation>> GetContactInfo(string studentId)
        {

            // The token is read from Settings at call time, so the token current at that moment is
            // sent.
            var _parameters = new
            {
                token = Settings.Token,
                alumnoid = studentId
            };

            string resource = Resource + "informacion/";

            try
            {
                var response = await this.Execute<ContactInformation, object>(resource, HttpMethod.Post, _parameters);
                return response;
            }
            catch (Exception ex)
            {
                return null;
            }

        }
        /// <summary>
        /// _offset is sent unchanged for paging; the default 0 asks for the first page.
        /// </summary>
        public async Task<GenericResponse<ModelOffset<Notification>>> GetNews(string studentId, int _offset = 0)
        {
            var _parameters = new
            {
                token = Settings.Token,
                alumnoid = studentId,
                offset = _offset
            };
            
            string resource = Resource + "noticias/";
            
            try
            {
                var response = await this.Execute<ModelOffset<Notification>, object>(resource, HttpMethod.Post, _parameters);
                return response;
            }
            catch (Exception ex)
            {
                return null;
            }

        }
        public async Task<GenericResponse<Notification>> GetSingleNews(string noticiaId)
        {
            var _parameters = new
            {
                token = Settings.Token,
                noticiaid = noticiaId,
                
            };
            
            string resource = Resource + "noticia/";
            
            
            try
            {
                var response = await this.Execute<Notification, object>(resource, HttpMethod.Post, _parameters);
                return response;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        
        
        
        public async Task<GenericResponse<ModelOffset<NewsLetters>>> GetNewsletters(string studentId, int _offset = 0)
        {
            var _parameters = new
            {
                token = Settings.Token,
                alumnoid = studentId,
                offset = _offset
            };
            
            string resource = Resource + "boletines/";
            
            try
            {
                var response = await this.Execute<ModelOffset<NewsLetters>, object>(resource, HttpMethod.Post, _parameters);
                return response;
            }
            catch (Exception ex)
            {
                return null;
            }

        }
        
        /// <summary>
        /// Sends cuentaid with the bulletin id instead of the alumnoid that the list call uses.
        /// </summary>
        public async Task<GenericResponse<NewsLetters>> GetSingleBulletin(string accountid, string bulletinId)
        {
            var _parameters = new
            {
                token = Settings.Token,
                cuentaid = accountid,
                boletinid = bulletinId
            };
            
            string resource = Resource + "boletin/";
            
            
            try
            {
                var response = await this.Execute<NewsLetters, object>(resource, HttpMethod.Post, _parameters);
                return response;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        
        /// <summary>
        /// typeDocument defaults to "0" and is sent as a string in tipodocumento.
        /// </summary>
        public async Task<GenericResponse<ModelOffset<InstitutionalDocument>>> GetDocuments(string studentId, string typeDocument = "0",  int _offset = 0)
        {
            var _parameters = new
            {
                token = Settings.Token,
                alumnoid = studentId,
                tipodocumento = typeDocument,
                offset = _offset
            };
            
            string resource = Resource + "documentos/";
            
            try
            {
                // Checks that a non-empty typeDocument parses as an Int32 and discards the number.
                // "3" passes, but "abc" raises FormatException and "99999999999" raises
                // OverflowException. Either exception lands in the catch, so the method returns
                // null without calling Execute. Null or empty skips the check and is sent as
                // given.
                if(!string.IsNullOrEmpty(typeDocument))
                    Convert.ToInt32(typeDocument);

                var response = await this.Execute<ModelOffset<InstitutionalDocument>, object>(resource, HttpMethod.Post, _parameters);
                return response;
            }
            catch (Exception ex)
            {
                return null;
            }

        }

        public async Task<GenericResponse<Dictionary<string,string>>> GetTypeDocuments()
        {

            var _parameters = new
            {

                token = Settings.Token
                
            };

            string resource = Resource + "tiposDocumentos/";
            try
            {
                // The endpoint returns rows as string dictionaries, not a typed model.
                GenericResponse<List<Dictionary<string, string>>> response = await Execute<List<Dictionary<string,string>>, object>(resource, HttpMethod.Post, _parameters);

                Dictionary<string, string> tipoDocumentos = new Dictionary<string, string>();

                // A null response or null Model throws here, and the catch turns that into a null
                // result.
                foreach (Dictionary<string, string> tipoDocumento in response.Model)
                {
                    // Each row must hold "nombre" and "idtipodocumento", or a KeyNotFoundException
                    // makes the whole call return null. A repeated nombre also makes Add throw, so
                    // the whole call returns null. For example, rows {nombre "Circular",
                    // idtipodocumento "2"} and {nombre "Acta", idtipodocumento "5"} give the map
                    // Circular→2 and Acta→5.
                    tipoDocumentos.Add(tipoDocumento["nombre"],tipoDocumento["idtipodocumento"]);
                }
                
                // Copies Message and Status from the raw response so the reshaped result reports
                // the same outcome.
                return new GenericResponse<Dictionary<string, string>> {Model = tipoDocumentos , Message = response.Message, Status = response.Status};
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<GenericResponse<List<CalendarEventsModel>>> GetCalendarEvents(string studentId, int month, int year)
        {
            // month and year are sent as mes and anio without any range check.
            var _parameters = new
            {
                token = Settings.Token,
                alumnoid = studentId,
               mes = month,
                anio = year
            };

            string resource = Resource + "calendario/";

            try
            {
                var response = await this.Execute<List<CalendarEventsModel>, object>(resource, HttpMethod.Post, _parameters);
                return response;
            }
            catch (Exception ex)
            {
                return null;
            }

        }
        
        
        
    }
}
