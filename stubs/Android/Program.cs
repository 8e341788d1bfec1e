// The phone program: it plays the Android device. It starts the activity the app marks MainLauncher,
// prints the screen, then takes one command a line on standard input and prints the screen after
// each, once the app is idle. NORRERA_PHONE_DATA names the phone's data folder (kept between runs),
// NORRERA_PHONE_LANGUAGE its language (for example es-ES or en-US). Started with the arguments
// "push TYPE ID IDCUENTA TITLE [ACTION]", the app is opened from that push notification;
// NORRERA_PHONE_OFFLINE=1 starts the phone with no connection.
using System.Globalization;
using System.Reflection;

var data = Environment.GetEnvironmentVariable("NORRERA_PHONE_DATA")
    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".norrera-phone");
var language = Environment.GetEnvironmentVariable("NORRERA_PHONE_LANGUAGE") ?? CultureInfo.CurrentUICulture.Name;
using var phone = new Phone(data, language);
if (args.Length > 0 && args[0] == "push")
    phone.OpenedFrom(string.Join(" ", args.Skip(1).Select(a => a.Contains(' ') ? $"\"{a}\"" : a)));
if (Environment.GetEnvironmentVariable("NORRERA_PHONE_OFFLINE") == "1")
    phone.Do("offline");
phone.Boot(Assembly.Load("NORRERA.Droid"));
phone.Run(Console.In, Console.Out);
