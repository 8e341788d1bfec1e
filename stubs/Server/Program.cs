// Replacement of the school's server (which cannot be had here): a small working server for
// NORRERA's endpoints under /app/service/, bound to 127.0.0.1. Its data comes from seed.json beside
// it and is kept in memory while it runs. Every call is a POST with a JSON body; success answers
// 200 with the bare model, an error a non-200 status with {"mensaje": "..."}, after a moment, as
// over a network.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace NORRERA.Server
{
    public class Program
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// The server with its endpoints; the address comes from --urls (127.0.0.1 only).
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            var app = builder.Build();
            var school = new School(JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json"))).AsObject());
            app.MapPost("/app/service/{resource}/{method}/", async (HttpContext context, string resource, string method) =>
            {
                var body = (await JsonNode.ParseAsync(context.Request.Body))?.AsObject() ?? new JsonObject();
                // A reply takes a moment, as one from a server across a network does.
                await Task.Delay(30);
                var (status, reply) = school.Handle($"{resource}/{method}", body, $"{context.Request.Scheme}://{context.Request.Host}");
                return Results.Content(reply.ToJsonString(School.Json), "application/json", null, status);
            });
            app.MapGet("/app/muro/{student}", (string student) => Results.Content($"<html><body><h1>Muro</h1><p>{school.StudentName(student)}</p></body></html>", "text/html"));
            return app;
        }
    }

    /// <summary>
    /// The school's data and the rules of each endpoint.
    /// </summary>
    public class School
    {
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        const int PageSize = 5;
        const int MessagePageSize = 10;
        readonly JsonObject seed;
        readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
        readonly object sync = new object();

        public School(JsonObject seed)
        {
            this.seed = seed;
            foreach (var node in seed.SelectMany(p => Walk(p.Value)).OfType<JsonValue>().ToList())
                if (node.TryGetValue(out string text) && text.StartsWith("@"))
                    node.ReplaceWith(JsonValue.Create(Relative(text)));
        }

        /// <summary>
        /// Dates written relative to today: "@d+N" is N days from today, "@m+N-DD" day DD of the
        /// month N months from this one.
        /// </summary>
        static string Relative(string text)
        {
            var today = DateTime.Today;
            if (text.StartsWith("@d"))
                return today.AddDays(int.Parse(text.Substring(2))).ToString("yyyy-MM-dd");
            var split = text.LastIndexOf('-');
            var month = new DateTime(today.Year, today.Month, 1).AddMonths(int.Parse(text.Substring(2, split - 2)));
            return month.AddDays(int.Parse(text.Substring(split + 1)) - 1).ToString("yyyy-MM-dd");
        }

        static IEnumerable<JsonNode> Walk(JsonNode node)
        {
            if (node == null) yield break;
            yield return node;
            var children = node is JsonObject o ? o.Select(p => p.Value) : node is JsonArray a ? a : Enumerable.Empty<JsonNode>();
            foreach (var child in children.ToList())
                foreach (var inner in Walk(child))
                    yield return inner;
        }

        JsonArray Set(string name) => seed[name].AsArray();

        IEnumerable<JsonObject> Items(string name) => Set(name).Select(n => n.AsObject());

        static string Str(JsonObject body, string key)
        {
            var node = body[key];
            if (node == null) return null;
            return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
        }

        static int Int(JsonObject body, string key) => int.TryParse(Str(body, key), out var value) ? value : 0;

        static JsonObject Pick(JsonObject item, params string[] keys)
        {
            var picked = new JsonObject();
            foreach (var key in keys)
                picked[key] = item[key]?.DeepClone();
            return picked;
        }

        static (int, JsonNode) Error(int status, string message) => (status, new JsonObject { ["mensaje"] = message });

        static (int, JsonNode) Ok(JsonNode model) => (200, model);

        static (int, JsonNode) Page(IEnumerable<JsonNode> items, int page, int size = PageSize)
        {
            var list = items.ToList();
            var pages = (list.Count + size - 1) / size;
            return Ok(new JsonObject
            {
                ["TotalPaginas"] = pages,
                ["Lista"] = new JsonArray(list.Skip(page * size).Take(size).Select(i => i.DeepClone()).ToArray())
            });
        }

        JsonObject Account(string id) => Items("cuentas").FirstOrDefault(a => (string)a["idcuenta"] == id);

        public string StudentName(string id) => Items("cuentas").SelectMany(a => a["derivadas"].AsArray()).FirstOrDefault(s => (string)s["idcuenta"] == id)?["nombre"]?.GetValue<string>();

        JsonObject Login(JsonObject body) => Items("cuentas").FirstOrDefault(a => (string)a["username"] == Str(body, "username") && (string)a["password"] == Str(body, "password"));

        static JsonObject UserModel(JsonObject account) => Pick(account, "idcuenta", "nombre", "correo", "clasificacion", "imagen", "idmacentros", "acceso", "derivadas");

        public (int, JsonNode) Handle(string path, JsonObject body, string host)
        {
            lock (sync)
            {
                if (path == "auth/login")
                {
                    var account = Login(body);
                    if (account == null)
                        return Error(401, "Usuario o contraseña incorrectos.");
                    var token = Guid.NewGuid().ToString("N");
                    tokens[token] = (string)account["idcuenta"];
                    account["idioma"] = Int(body, "_ididioma") == 2 ? "2" : "1";
                    return Ok(new JsonObject { ["token"] = token, ["tipo"] = "S", ["mensaje"] = "Bienvenido." });
                }
                var sent = Str(body, "t") ?? Str(body, "token");
                if (sent == null || !tokens.TryGetValue(sent, out var caller))
                    return Error(401, "La sesión no es válida. Vuelve a iniciar sesión.");
                return Serve(path, body, Account(caller), sent, host);
            }
        }

        (int, JsonNode) Serve(string path, JsonObject body, JsonObject caller, string token, string host)
        {
            var student = Str(body, "alumnoid") ?? Str(body, "student") ?? Str(body, "studentId") ?? Str(body, "hijoId");
            switch (path)
            {
                case "auth/logout":
                    tokens.Remove(token);
                    return Ok(new JsonObject { ["token"] = null, ["tipo"] = "S", ["mensaje"] = "Sesión cerrada." });

                case "cuentas/listar":
                    return Ok(new JsonArray(new[] { caller }.Concat(caller["vinculadas"].AsArray().Select(id => Account((string)id))).Select(a => (JsonNode)UserModel(a)).ToArray()));
                case "cuentas/agregar":
                    {
                        var account = Login(body);
                        if (account == null)
                            return Error(401, "Usuario o contraseña incorrectos.");
                        var id = (string)account["idcuenta"];
                        var linked = caller["vinculadas"].AsArray();
                        if (id == (string)caller["idcuenta"] || linked.Any(l => (string)l == id))
                            return Error(409, "Esta cuenta ya está vinculada.");
                        linked.Add(id);
                        return Ok(new JsonObject { ["tipo"] = "S", ["mensaje"] = "Cuenta vinculada." });
                    }
                case "cuentas/eliminar":
                    {
                        var linked = caller["vinculadas"].AsArray();
                        var link = linked.FirstOrDefault(l => (string)l == Str(body, "_idcuenta"));
                        if (link == null)
                            return Error(404, "La cuenta no está vinculada.");
                        linked.Remove(link);
                        return Ok(new JsonObject { ["tipo"] = "S", ["mensaje"] = "Cuenta desvinculada." });
                    }

                case "conf/servicios":
                    {
                        var services = seed["servicios"][Str(body, "_idestudiante") ?? ""]?.AsObject();
                        if (services == null)
                            return Error(404, "El alumno no existe.");
                        return Ok(new JsonArray(services.Select(s => (JsonNode)new JsonObject { ["idopcion"] = s.Key, ["estado"] = s.Value.GetValue<bool>() }).ToArray()));
                    }
                case "conf/cambiarEstadoNotificaciones":
                    caller["notificaciones"] = Str(body, "estado") == "true";
                    return Ok(new JsonObject { ["mensaje"] = "Notificaciones actualizadas." });
                case "conf/cambiarIdioma":
                    caller["idioma"] = Str(body, "idioma") == "2" ? "2" : "1";
                    return Ok(new JsonObject { ["mensaje"] = "Idioma actualizado." });

                case "centro/informacion":
                    return Ok(seed["centro"].DeepClone());
                case "centro/noticias":
                    return Page(Items("noticias").Select(n => Pick(n, "idnoticia", "imagen", "titulo", "fecha", "resumen")), Int(body, "offset"));
                case "centro/noticia":
                    return Found(Items("noticias").FirstOrDefault(n => (string)n["idnoticia"] == Str(body, "noticiaid")), "La noticia no existe.");
                case "centro/boletines":
                    return Page(Items("boletines").Select(n => Pick(n, "idboletin", "imagen", "titulo", "fecha", "resumen")), Int(body, "offset"));
                case "centro/boletin":
                    return Found(Items("boletines").FirstOrDefault(n => (string)n["idboletin"] == Str(body, "boletinid")), "El boletín no existe.");
                case "centro/documentos":
                    {
                        var type = Str(body, "tipodocumento");
                        return Page(Items("documentos").Where(d => type == null || type == "-1" || (string)d["idtipodocumento"] == type), Int(body, "offset"));
                    }
                case "centro/tiposDocumentos":
                    return Ok(new JsonArray(Items("tiposDocumentos").Select(t => (JsonNode)Pick(t, "nombre", "idtipodocumento")).ToArray()));
                case "centro/calendario":
                    {
                        var month = $"{Int(body, "anio"):0000}-{Int(body, "mes"):00}-";
                        return Ok(new JsonArray(Items("calendario").Where(e => ((string)e["fecha"]).StartsWith(month)).GroupBy(e => (string)e["fecha"]).OrderBy(g => g.Key)
                            .Select(g => (JsonNode)new JsonObject { ["fecha"] = g.Key, ["eventos"] = new JsonArray(g.Select(e => (JsonNode)Pick(e, "idtipoevento", "titulo", "horainicio", "resumen")).ToArray()) }).ToArray()));
                    }

                case "espacio/muro":
                    return Ok(new JsonObject { ["url"] = $"{host}/app/muro/{student}" });
                case "espacio/asistencia":
                    {
                        var names = (string)caller["idioma"] == "2"
                            ? new Dictionary<string, string> { ["presente"] = "Present", ["tarde"] = "Tardy attendance", ["injustificada"] = "Unjustified abscense", ["justificada"] = "Justified abscense" }
                            : new Dictionary<string, string> { ["presente"] = "Presente", ["tarde"] = "Llegada tarde", ["injustificada"] = "Ausencia injustificada", ["justificada"] = "Ausencia justificada" };
                        return Ok(new JsonArray(Items("asistencia").Where(a => (string)a["alumno"] == student && (string)a["fecha"] == Str(body, "date"))
                            .Select(a => (JsonNode)new JsonObject { ["horario"] = (string)a["horario"], ["materia"] = (string)a["materia"], ["tipoasistencia"] = names[(string)a["tipo"]] }).ToArray()));
                    }
                case "espacio/periodos":
                    return Ok(Set("periodos").DeepClone());
                case "espacio/calificaciones":
                    return Ok(new JsonArray(OfYear("calificaciones", student, body).Select(g => (JsonNode)Pick(g, "materia", "promedio", "aprobada", "color")).ToArray()));
                case "espacio/codigos":
                    return Ok(new JsonArray(OfYear("codigos", student, body).Select(g => (JsonNode)Pick(g, "materia", "color", "codigos")).ToArray()));
                case "espacio/seguimientos":
                    return Page(Items("seguimientos").Where(m => (string)m["alumno"] == student).Select(m => Pick(m, "idseguimiento", "fecha", "horario", "detalle", "idestadoseguimiento")), Int(body, "offset"));
                case "espacio/seguimiento":
                    return Found(Items("seguimientos").FirstOrDefault(m => (string)m["idseguimiento"] == Str(body, "meetingId") && (string)m["alumno"] == Str(body, "accountid")), "La reunión no existe.");

                case "feed/tiposEventos":
                    return Ok(Set("tiposEventos").DeepClone());
                case "feed/eventos":
                    {
                        var type = Int(body, "tipoEvento");
                        return Page(Items("eventos").Where(e => (string)e["hijo"] == student && (type <= 0 || (string)e["idtipoevento"] == type.ToString())), Int(body, "offset"));
                    }
                case "feed/evento":
                    return Found(Items("eventos").FirstOrDefault(e => (string)e["idevento"] == Str(body, "eventoId")), "El evento no existe.");

                case "mensajes/conversaciones":
                    return Page(Conversations(Str(body, "representante_id")).OrderByDescending(c => (string)c["mensajes"].AsArray().LastOrDefault()?["tiempo"]).Select(ConversationModel), Int(body, "_offset"));
                case "mensajes/conversacion":
                    {
                        var conversation = Conversation(body);
                        if (conversation == null)
                            return Error(404, "La conversación no existe.");
                        var messages = conversation["mensajes"].AsArray();
                        var page = Int(body, "_offset");
                        var end = messages.Count - page * MessagePageSize;
                        var start = Math.Max(0, end - MessagePageSize);
                        return Ok(new JsonObject
                        {
                            ["TotalPaginas"] = (messages.Count + MessagePageSize - 1) / MessagePageSize,
                            ["Lista"] = new JsonArray(messages.Skip(start).Take(Math.Max(0, end - start)).Select(m => m.DeepClone()).ToArray())
                        });
                    }
                case "mensajes/responder":
                    {
                        var conversation = Conversation(body);
                        if (conversation == null)
                            return Error(404, "La conversación no existe.");
                        AddMessage(conversation, Str(body, "message"));
                        return Ok(new JsonObject { ["mensaje"] = "Mensaje enviado." });
                    }
                case "mensajes/crear":
                    {
                        var representative = Str(body, "representante_id");
                        var contact = Items("contactos").FirstOrDefault(c => (string)c["idcuenta"] == Str(body, "autenticador_id"));
                        if (contact == null)
                            return Error(404, "El contacto no existe.");
                        var conversation = Conversations(representative).FirstOrDefault(c => (string)c["idcuenta"] == (string)contact["idcuenta"]);
                        if (conversation == null)
                        {
                            conversation = new JsonObject { ["idconversacion"] = $"CV{Set("conversaciones").Count + 1}", ["representante"] = representative, ["idcuenta"] = (string)contact["idcuenta"], ["pendiente"] = false, ["mensajes"] = new JsonArray() };
                            Set("conversaciones").Insert(0, conversation);
                        }
                        AddMessage(conversation, Str(body, "message"));
                        return Ok(new JsonObject { ["mensaje"] = "Mensaje enviado.", ["idconversacion"] = (string)conversation["idconversacion"] });
                    }
                case "mensajes/contactos":
                    {
                        var query = Str(body, "query") ?? "";
                        return Page(Items("contactos").Where(c => CultureInfo.InvariantCulture.CompareInfo.IndexOf((string)c["nombre"], query, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) >= 0), Int(body, "_offset"));
                    }
            }
            return Error(404, "El servicio no existe.");
        }

        static (int, JsonNode) Found(JsonObject item, string missing) => item == null ? Error(404, missing) : Ok(item.DeepClone());

        IEnumerable<JsonObject> OfYear(string name, string student, JsonObject body) =>
            Items(name).Where(g => (string)g["alumno"] == student && (string)g["periodo"] == Str(body, "schoolyear"));

        IEnumerable<JsonObject> Conversations(string representative) => Items("conversaciones").Where(c => (string)c["representante"] == representative);

        JsonObject Conversation(JsonObject body) => Conversations(Str(body, "representante_id")).FirstOrDefault(c => (string)c["idconversacion"] == Str(body, "conversacion_id"));

        JsonNode ConversationModel(JsonObject conversation)
        {
            var contact = Items("contactos").First(c => (string)c["idcuenta"] == (string)conversation["idcuenta"]);
            var last = conversation["mensajes"].AsArray().LastOrDefault();
            return new JsonObject
            {
                ["idconversacion"] = (string)conversation["idconversacion"],
                ["pendiente"] = (bool)conversation["pendiente"],
                ["imagen"] = (string)contact["imagen"],
                ["nombre"] = (string)contact["nombre"],
                ["tiempo"] = (string)last?["tiempo"],
                ["mensaje"] = (string)last?["mensaje"],
                ["idcuenta"] = (string)contact["idcuenta"]
            };
        }

        static void AddMessage(JsonObject conversation, string text)
        {
            var messages = conversation["mensajes"].AsArray();
            messages.Add(new JsonObject { ["propio"] = true, ["tiempo"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm"), ["mensaje"] = text });
        }
    }
}
