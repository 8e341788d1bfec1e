/*
 * Drives a minimal FlurlService subclass against a one-shot HttpListener to check how a reply
 * becomes a GenericResponse. A 200 body is read into the model, while a 401 gives that status, no
 * model and the raw body as the message.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Garledor.Core.Models;
using Garledor.Core.Services;
using Xunit;

namespace NORRERA.Tests.Framework
{
    public class FlurlServiceTests
    {
        public class Echo
        {
            public string name { get; set; }
        }

        public class EchoService : FlurlService<EchoService, Echo>
        {
            /// <summary>
            /// Static and set by Call before each request, so the instance obtained from
            /// RestService reads the port of the current listener through BaseUrl.
            /// </summary>
            public static string Url;
            protected override string BaseUrl => Url;
            protected override Dictionary<string, string> Headers => new Dictionary<string, string> { { "Accept", "application/json" } };
            protected override string Resource => "echo/";

            public Task<GenericResponse<Echo>> Send(object body) => Execute<Echo, object>(Resource + "call/", HttpMethod.Post, body);
        }

        static async Task<(string body, GenericResponse<Echo> response)> Call(int status, string reply)
        {
            // Binding port 0 lets the system pick a free port, which is read and then released for
            // the HttpListener to claim.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            EchoService.Url = $"http://127.0.0.1:{port}/app";
            // The request is started before waiting for it, so GetContextAsync has a call to
            // receive; the call is awaited only after the reply is written.
            var call = RestService<EchoService, Echo>.Instance.Send(new { name = "Ana" });
            var context = await listener.GetContextAsync();
            var body = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd();
            // BaseUrl, Resource and the method's call/ join to give this path.
            Assert.Equal("/app/echo/call/", context.Request.Url.AbsolutePath);
            Assert.Equal("POST", context.Request.HttpMethod);
            context.Response.StatusCode = status;
            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
            return (body, await call);
        }

        [Fact]
        public async Task A_200_gives_the_body_as_the_model()
        {
            var (body, response) = await Call(200, "{\"name\":\"Luis\"}");
            Assert.Contains("\"name\":\"Ana\"", body);
            Assert.Equal(HttpStatusCode.OK, response.Status);
            Assert.Equal("Luis", response.Model.name);
        }

        [Fact]
        public async Task Another_status_gives_that_status_and_the_raw_body()
        {
            var (_, response) = await Call(401, "{\"mensaje\":\"Token inválido\"}");
            Assert.Equal(HttpStatusCode.Unauthorized, response.Status);
            Assert.Null(response.Model);
            Assert.Equal("{\"mensaje\":\"Token inválido\"}", response.Message);
        }
    }
}
