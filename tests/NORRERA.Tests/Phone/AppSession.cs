using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NORRERA.Tests.Phone
{
    /// <summary>
    /// The app as the phone runs it, against a server of its own on a free loopback port. Each
    /// start of the phone loads the app anew, as a new process would, over the same data folder.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        readonly WebApplication server;
        readonly string data = Path.Combine(Path.GetTempPath(), "norrera-tests", Guid.NewGuid().ToString("N"));
        object phone;
        MethodInfo doCommand, screen;

        /// <summary>The app's alert for a call that failed with no message of the server's.</summary>
        public const string Error = "alert: Services App | Ocurrió un error, inténtalo de nuevo.";

        public string Url { get; }
        public string Language { get; }
        public string Last { get; private set; }

        /// <summary>While set, the server drops every request, as a network that fails does.</summary>
        public bool ServerDown { get; set; }

        public AppSession(string language = "es-ES")
        {
            Language = language;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}";
            server = NORRERA.Server.Program.Build(new[] { "--urls", Url });
            server.Use(async (context, next) =>
            {
                if (ServerDown)
                    context.Abort();
                else
                    await next();
            });
            server.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("NORRERA_BASE_URL", Url + "/app/service");
        }

        Assembly plugins;

        /// <summary>Starts the phone, as a new process of the app (optionally opened from a push).</summary>
        public string Start(string push = null, bool offline = false)
        {
            Stop();
            var context = new AppLoadContext();
            var host = context.LoadFromAssemblyName(new AssemblyName("AndroidHost"));
            var type = host.GetType("Phone");
            phone = Activator.CreateInstance(type, data, Language);
            doCommand = type.GetMethod("Do");
            screen = type.GetMethod("Screen");
            plugins = context.LoadFromAssemblyName(new AssemblyName("Plugins"));
            if (push != null)
                type.GetMethod("OpenedFrom").Invoke(phone, new object[] { push });
            if (offline)
                Do("offline");
            type.GetMethod("Boot").Invoke(phone, new object[] { context.LoadFromAssemblyName(new AssemblyName("NORRERA.Droid")) });
            return Last = (string)screen.Invoke(phone, null);
        }

        /// <summary>Runs a phone command; an exception that reached the app's UI loop fails the test.</summary>
        public string Do(string command)
        {
            Last = (string)doCommand.Invoke(phone, new object[] { command });
            Assert.DoesNotContain("! error:", Last);
            return Last;
        }

        /// <summary>The number of the first element on the screen whose line holds the text.</summary>
        public int N(string text)
        {
            var line = Last.Split('\n').FirstOrDefault(l => l.Contains(text) && Regex.IsMatch(l, @"^\s*\d+ "));
            Assert.True(line != null, $"\"{text}\" is not on the screen:\n{Last}");
            return int.Parse(Regex.Match(line, @"^\s*(\d+) ").Groups[1].Value);
        }

        public string Tap(string text) => Do($"tap {N(text)}");

        /// <summary>Logs in at the login page: its two entries, then its button.</summary>
        public string Login(string username, string password)
        {
            var entries = Numbers(" entry ");
            Do($"type {entries[0]} {username}");
            Do($"type {entries[1]} {password}");
            return Do($"tap {Numbers(" button: ")[0]}");
        }

        /// <summary>At the page that adds an account: its username, its password, then its button.</summary>
        public string AddAccount(string username, string password)
        {
            var entries = Numbers(" entry ");
            Do($"type {entries[0]} {username}");
            Do($"type {entries[1]} {password}");
            return Tap("button: Agregar");
        }

        /// <summary>A first start, then a login at the login page.</summary>
        public string SignIn(string username = "maria", string password = "maria123")
        {
            Start();
            return Login(username, password);
        }

        /// <summary>What the push service (the OneSignal stand-in) holds: the subscription and the tags.</summary>
        public (bool subscribed, List<string> tags) Push()
        {
            var type = plugins.GetType("Com.OneSignal.OneSignal");
            var oneSignal = type.GetProperty("Current").GetValue(null);
            var tags = (Dictionary<string, object>)type.GetField("tags", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oneSignal);
            return ((bool)type.GetProperty("Subscribed").GetValue(oneSignal), tags.Keys.OrderBy(k => k).ToList());
        }

        public List<int> Numbers(string text) => Last.Split('\n').Where(l => l.Contains(text))
            .Select(l => Regex.Match(l, @"^\s*(\d+) ")).Where(m => m.Success).Select(m => int.Parse(m.Groups[1].Value)).ToList();

        public void Stop()
        {
            if (phone != null)
                ((IDisposable)phone).Dispose();
            phone = null;
        }

        public void Dispose()
        {
            Stop();
            server.StopAsync().GetAwaiter().GetResult();
            try { Directory.Delete(data, true); } catch (IOException) { }
        }

        /// <summary>Loads the app's assemblies (and Xamarin.Forms) anew; the framework stays shared.</summary>
        class AppLoadContext : AssemblyLoadContext
        {
            static readonly HashSet<string> platform = new HashSet<string>(
                ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator)
                    .Where(p => Path.GetDirectoryName(p) != Path.GetDirectoryName(AppContext.BaseDirectory)).Select(Path.GetFileNameWithoutExtension));

            protected override Assembly Load(AssemblyName name)
            {
                var folder = AppContext.BaseDirectory;
                var path = string.IsNullOrEmpty(name.CultureName) || name.CultureName == "neutral"
                    ? Path.Combine(folder, name.Name + ".dll")
                    : Path.Combine(folder, name.CultureName, name.Name + ".dll");
                if (platform.Contains(name.Name) || !File.Exists(path))
                    return null;
                return LoadFromAssemblyPath(path);
            }
        }
    }
}
