/*
 * Wraps a group of POST calls that share the "espacio/" resource path. Each method builds an
 * anonymous payload from the stored Settings.Token plus its own ids, appends a sub-path to
 * Resource, and passes both to the inherited Execute with the response type it expects. Requests
 * go to AppConfig.BaseUrl with the Accept header from Headers. Every method catches any exception
 * from Execute and returns null, so callers must check for null before reading a response.
 */
using Flurl.Http;
using Garledor.Core.Models;
using Garledor.Core.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using NORRERA.App.Helpers;
using NORRERA.App.Models;
using NORRERA.Config;

namespace NORRERA.App.Services
{
    public class EspacioService : FlurlService<EspacioService, Attendance>
    {
        protected override string BaseUrl { get { return AppConfig.BaseUrl; } }
        protected override Dictionary<string, string> Headers
        {
            get
            {
                // A new dictionary is built on each read, so a caller that changes the returned
                // headers does not affect later requests.
                Dictionary<string, string> h = new Dictionary<string, string>();
                h.Add("Accept", "application/json");
                return h;
            }
        }

        protected override string Resource
        {
            get
            {
                // The trailing slash matters because each method appends its segment directly. For
                // example, "espacio/" + "muro/" gives "espacio/muro/", while without the slash it
                // would become "espaciomuro/".
                return "espacio/";
            }
        }

        public async Task<GenericResponse<Dictionary<string, string>>> GetWall(string accountid, string studentId)
        {
            // The wall call identifies the target by both accountid and student, where most other
            // calls send only the student id.
            var param = new { token = Settings.Token, accountid = accountid, student = studentId };
            var res = Resource + "muro/";
            try
            {
                var data = await Execute<Dictionary<string, string>, object>(res, HttpMethod.Post, param);
                return data;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<GenericResponse<List<Attendance>>> GetAttendance(string studentId, string date)
        {
            // The date string is passed through unchanged, so its format must already be what the
            // endpoint accepts.
            var param = new { token = Settings.Token, student = studentId, date = date };
            var res = Resource + "asistencia/";
            try
            {
                var data = await Execute<List<Attendance>, object>(res, HttpMethod.Post, param);
                return data;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<GenericResponse<List<SchoolYearModel>>> GetSchoolYear(string studentId)
        {
            // This payload sends the id under studentId, while the other methods send it as
            // student, so keep each property name as written.
            var param = new { token = Settings.Token, studentId = studentId };
            var res = Resource + "periodos/";
            try
            {
                var data = await Execute<List<SchoolYearModel>, object>(res, HttpMethod.Post, param);
                return data;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<GenericResponse<List<Grade>>> GetGrades(string studentId, string schoolyearId)
        {
            var param = new { token = Settings.Token, student = studentId, schoolyear = schoolyearId };
            var res = Resource + "calificaciones/";
            try
            {
                var data = await Execute<List<Grade>, object>(res, HttpMethod.Post, param);
                return data;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// When _offset is omitted it defaults to 0 and is sent as the offset field. The result is
        /// wrapped in ModelOffset rather than a plain list.
        /// </summary>
        public async Task<GenericResponse<ModelOffset<ListMeetingModel>>> GetMeetingList(string studentId, int _offset = 0)
        {
            var param = new { token = Settings.Token, student = studentId, offset = _offset };
            var res = Resource + "seguimientos/";
            try
            {
                var data = await Execute<ModelOffset<ListMeetingModel>, object>(res, HttpMethod.Post, param);
                return data;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<GenericResponse<Meeting>> GetSingleMeeting(string accountid, string meetingId)
        {
            // A single meeting is looked up by accountid and meetingId rather than by student id,
            // unlike the seguimientos list call.
            var param = new { token = Settings.Token, accountid = accountid, meetingId = meetingId };
            var res = Resource + "seguimiento/";
            try
            {
                var data = await Execute<Meeting, object>(res, HttpMethod.Post, param);
                return data;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public async Task<GenericResponse<List<BehaviorCode>>> GetBehaviorCodes(string studentId, string SchoolYearId)
        {
            // The field names match the GetGrades payload: the student id goes in student and the
            // school year id goes in schoolyear.
            var param = new { token = Settings.Token, student = studentId, schoolyear = SchoolYearId };
            var res = Resource + "codigos/";
            try
            {
                var data = await Execute<List<BehaviorCode>, object>(res, HttpMethod.Post, param);
                return data;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

    }
}
