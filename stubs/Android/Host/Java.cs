// Stand-in of the Java interop types that Droid names (Java.Lang.Object, Java.IO exceptions,
// JavaCast): called members only.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose() { }
    }
}

namespace Java.IO
{
    public class IOException : Exception { }

    public class FileNotFoundException : IOException { }
}

namespace Java.Interop
{
    public static class JavaObjectExtensions
    {
        public static T JavaCast<T>(this Java.Lang.Object instance) => (T)(object)instance;
    }
}

namespace Java.Util
{
    /// <summary>The phone's language, as Android writes it ("es_ES").</summary>
    public class Locale
    {
        readonly string name;

        Locale(string name)
        {
            this.name = name;
        }

        public static Locale Default => new Locale((Phone.Current?.Language ?? "").Replace('-', '_'));

        public override string ToString() => name;
    }
}
