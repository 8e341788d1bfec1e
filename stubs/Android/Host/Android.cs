// Stand-in of the Android API (Mono.Android) that Droid calls: called members only, written
// from Droid's calls. Widgets keep what they are given, so the phone (Phone.cs) can show it. The
// device values (display size and density, SDK level, the app's version name, the package name) are
// fixed values of this phone, stated here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

// Droid opens this namespace without using a type of it.
namespace Android.Runtime { class JNIEnv { } }

namespace Android.OS
{
    public class Bundle { }

    public enum BuildVersionCodes { Lollipop = 21, M = 23, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The phone runs Android 9.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Sp = 2 }

    public class DisplayMetrics
    {
        public float Density { get; set; }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public byte A, R, G, B;

        public Color(int r, int g, int b, int a)
        {
            R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a;
        }

        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public class Rect
    {
        public int Left, Top, Right, Bottom;

        public int Width() => Right - Left;
    }

    public class RectF
    {
        public float Left, Top, Right, Bottom;

        public RectF(Rect rect)
        {
            Left = rect.Left; Top = rect.Top; Right = rect.Right; Bottom = rect.Bottom;
        }
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
        public bool AntiAlias { get; set; }
    }

    /// <summary>
    /// Records what is drawn on it.
    /// </summary>
    public class Canvas
    {
        /// <summary>The colours of the shapes drawn, in order.</summary>
        public List<Color> Drawn { get; } = new List<Color>();

        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) => Drawn.Add(paint.Color);

        /// <summary>
        /// Returns the number of shapes drawn so far; Android's Save returns the save count for
        /// RestoreToCount, and Restore here keeps no state to pop.
        /// </summary>
        public int Save() => Drawn.Count;

        public void Restore() { }
    }

    public class Matrix : Java.Lang.Object
    {
        public float Rotation { get; private set; }

        /// <summary>
        /// Adds the angle to a running total only; Android folds the rotation into the matrix's
        /// transform.
        /// </summary>
        public bool PreRotate(float degrees)
        {
            Rotation += degrees;
            return true;
        }
    }

    /// <summary>
    /// An image of the phone: its size and the bytes it was read from.
    /// </summary>
    public class Bitmap : Java.Lang.Object
    {
        public enum CompressFormat { Jpeg, Png }

        public int Width { get; set; }
        public int Height { get; set; }
        public byte[] Data { get; set; } = new byte[0];

        /// <summary>
        /// Writes the bytes the bitmap was read from, whatever the format and quality; Android
        /// encodes the pixels.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            stream.Write(Data, 0, Data.Length);
            return true;
        }

        /// <summary>
        /// Copies the source bytes and swaps width and height for a turn not a multiple of 180;
        /// Android crops to x, y, width and height and transforms the pixels.
        /// </summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix matrix, bool filter)
        {
            var turned = matrix != null && matrix.Rotation % 180 != 0;
            return new Bitmap { Width = turned ? height : width, Height = turned ? width : height, Data = source.Data };
        }
    }

    public static class BitmapFactory
    {
        public class Options
        {
            public bool InJustDecodeBounds;
            public int OutHeight, OutWidth, InSampleSize;
        }

        /// <summary>
        /// Ignores the options: Android returns null for InJustDecodeBounds, filling OutWidth and
        /// OutHeight, and honours InSampleSize; here the bitmap holds the file's bytes with width
        /// and height 0.
        /// </summary>
        public static Bitmap DecodeFile(string path, Options options)
        {
            var data = File.ReadAllBytes(path);
            return new Bitmap { Data = data };
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }

    public class BitmapDrawable : Drawable
    {
        public Android.Graphics.Bitmap Bitmap { get; set; }
    }
}

namespace Android.Net
{
    public class Uri
    {
        public string Value { get; private set; }

        public static Uri Parse(string value) => new Uri { Value = value };

        public override string ToString() => Value;
    }
}

namespace Android.Provider
{
    public static class ContactsContract
    {
        public const string Authority = "com.android.contacts";

        public static class RawContacts
        {
            public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.contacts/raw_contacts");
        }

        public static class Data
        {
            public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.contacts/data");
        }
    }

    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }
}

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";

        /// <summary>The phone has no GPS receiver switched on.</summary>
        public bool IsProviderEnabled(string provider) => false;
    }
}

namespace Android.Media
{
    public class ExifInterface
    {
        public const string TagOrientation = "Orientation";

        public ExifInterface(string path) { }

        /// <summary>The phone's pictures carry no EXIF tags.</summary>
        public string GetAttribute(string tag) => null;
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }

    public enum ScreenOrientation { Landscape = 0, Portrait = 1 }

    public enum LaunchMode { SingleTask = 2 }

    public class PackageInfo
    {
        public string VersionName { get; set; }
    }

    public class PackageManager
    {
        /// <summary>The version name of the installed app.</summary>
        public const string VersionName = "1.0.0";

        /// <summary>
        /// Ignores the package name and flags; Android throws NameNotFoundException for a package
        /// not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags) => new PackageInfo { VersionName = VersionName };
    }
}

namespace Android.Content
{
    public class Intent
    {
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        public string Action { get; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();

        public Intent(string action)
        {
            Action = action;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras[name] = value;
            return this;
        }

        /// <summary>An array extra, kept as its items in brackets.</summary>
        public Intent PutExtra(string name, string[] value)
        {
            Extras[name] = "[" + string.Join(", ", value) + "]";
            return this;
        }

        public override string ToString() => $"{Action} {Data} {Type} {string.Join(" ", Extras.Select(e => e.Key + "=" + e.Value))}".Trim();
    }

    public class ContentProviderOperation
    {
        public Android.Net.Uri Uri { get; private set; }
        public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

        public static Builder NewInsert(Android.Net.Uri uri) => new Builder(uri);

        public class Builder
        {
            readonly ContentProviderOperation operation = new ContentProviderOperation();

            internal Builder(Android.Net.Uri uri)
            {
                operation.Uri = uri;
            }

            public Builder WithValue(string key, object value)
            {
                operation.Values[key] = value;
                return this;
            }

            public Builder WithValueBackReference(string key, int previousResult)
            {
                // Stores "#" and the index; Android puts in that earlier operation's result when
                // the batch is applied.
                operation.Values[key] = "#" + previousResult;
                return this;
            }

            public ContentProviderOperation Build() => operation;
        }
    }

    /// <summary>
    /// The phone's contacts provider: the batches applied to it are kept.
    /// </summary>
    public class ContentResolver
    {
        public List<ContentProviderOperation> Applied { get; } = new List<ContentProviderOperation>();

        public void ApplyBatch(string authority, IList<ContentProviderOperation> operations) => Applied.AddRange(operations);
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string WindowService = "window";
        public const string LocationService = "location";

        /// <summary>The app's package on the phone.</summary>
        public string PackageName => "com.norrera.app";

        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;

        public Android.Content.PM.PackageManager PackageManager { get; } = new Android.Content.PM.PackageManager();

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Java.Lang.Object GetSystemService(string name)
        {
            if (name == WindowService)
                return new Android.Views.WindowManager();
            if (name == LocationService)
                return new Android.Locations.LocationManager();
            return null;
        }

        public abstract void StartActivity(Intent intent);
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources: drawables are given an id by name, the first time one is asked for.
    /// </summary>
    public class Resources
    {
        public static Resources System { get; } = new Resources();

        /// <summary>The phone's screen density (a 1080 x 1920 pixel screen at 3.0).</summary>
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics { Density = 3.0f };

        readonly List<string> names = new List<string>();
        const int FirstDrawable = 0x7f020000;

        /// <summary>
        /// Gives any name a new id and ignores the package; Android returns 0 for a resource that
        /// does not exist.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var key = defType + "/" + name;
            lock (names)
            {
                if (!names.Contains(key))
                    names.Add(key);
                return FirstDrawable + names.IndexOf(key);
            }
        }

        public string GetResourceName(int id)
        {
            // Gives null for an unknown id and "type/name" without the package; Android throws
            // NotFoundException and names the package.
            lock (names)
                return id >= FirstDrawable && id - FirstDrawable < names.Count ? names[id - FirstDrawable] : null;
        }

        /// <summary>
        /// Any id gives a 96 x 96 bitmap with empty data; Android throws NotFoundException for an
        /// unknown id.
        /// </summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) =>
            new Android.Graphics.Drawables.BitmapDrawable { Bitmap = new Android.Graphics.Bitmap { Width = 96, Height = 96 } };
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags { DrawsSystemBarBackgrounds = int.MinValue }

    public class Display
    {
        /// <summary>The phone's screen in pixels.</summary>
        public int Width => 1080;
        public int Height => 1920;
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }
        public Android.Graphics.Color StatusBarColor { get; private set; }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void SetStatusBarColor(Android.Graphics.Color color) => StatusBarColor = color;
    }

    /// <summary>
    /// A widget: it keeps its id, padding and background.
    /// </summary>
    public class View : Java.Lang.Object
    {
        public int Id { get; set; }
        public int[] Padding { get; private set; } = new int[4];
        public Android.Graphics.Color Background { get; private set; }

        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;

        public void SetPadding(int left, int top, int right, int bottom) => Padding = new[] { left, top, right, bottom };

        public void SetBackgroundColor(Android.Graphics.Color color) => Background = color;

        public virtual void OnWindowFocusChanged(bool hasWindowFocus) { }
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public string Text { get; set; }
        public Android.Graphics.Color TextColor { get; private set; }
        public float TextSize { get; private set; }
        public float LineSpacingExtra { get; private set; }
        public float LineSpacingMultiplier { get; private set; } = 1;

        public void SetTextColor(Android.Graphics.Color color) => TextColor = color;

        /// <summary>
        /// Stores the size as given and ignores the unit; Android converts it and reports TextSize
        /// in pixels.
        /// </summary>
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = size;

        public void SetLineSpacing(float add, float mult)
        {
            LineSpacingExtra = add;
            LineSpacingMultiplier = mult;
        }
    }

    public class EditText : TextView { }
}
