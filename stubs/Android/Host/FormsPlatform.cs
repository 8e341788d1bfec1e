// Stand-in of Xamarin.Forms.Platform.Android for Droid, over the real Xamarin.Forms core:
// Forms.Init (platform services with the phone's one UI loop, RuntimePlatform Android, Idiom Phone,
// and Xamarin.Forms' own Registrar, so that [assembly: Dependency] and [assembly: ExportRenderer]
// count), FormsAppCompatActivity, and the renderers Droid derives from, on stand-in widgets that keep
// what they are given. Called members only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        public static global::Android.Content.Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// The bundle is ignored. Renderers come only from ExportRenderer attributes, plus the web
        /// view's, whereas the real Forms.Init also registers the built-in renderers of every
        /// control; so here a label or a picker gets a renderer only when the app exports one.
        /// </summary>
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new Platform.Android.PhonePlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.Info = new Platform.Android.PhoneDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.PhoneSystemResources>();
            DependencyService.Register<IDeserializer, Platform.Android.PhoneProperties>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            Registrar.Registered.Register(typeof(WebView), typeof(Platform.Android.WebViewRenderer));
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class PhoneSystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// Gives an empty dictionary, so the built-in device styles of the real platform are
        /// missing here.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties, kept while the phone runs.</summary>
    public class PhoneProperties : IDeserializer
    {
        /// <summary>
        /// Kept in memory only, in a static shared by every phone in the process, whereas
        /// Xamarin.Forms on Android writes these properties to a file.
        /// </summary>
        static IDictionary<string, object> properties = new Dictionary<string, object>();

        public Task<IDictionary<string, object>> DeserializePropertiesAsync() => Task.FromResult(properties);

        public Task SerializePropertiesAsync(IDictionary<string, object> values)
        {
            properties = new Dictionary<string, object>(values);
            return Task.CompletedTask;
        }
    }

    /// <summary>The app's own storage (Xamarin.Forms' image cache), a folder of the phone's.</summary>
    class PhoneStorage : IIsolatedStorageFile
    {
        static string Full(string path) => Path.Combine(Path.GetTempPath(), "norrera-phone-storage", path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
    }

    public class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    /// <summary>
    /// Ticks animations on the phone's UI loop.
    /// </summary>
    class PhoneTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer() => timer = new Timer(_ => Phone.Current.Post(() => SendSignals(-1)), null, 0, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }

        internal bool Running => timer != null;
    }

    public class PhonePlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => !Phone.Current.OnUiThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light, whatever the system's theme setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Phone.Current.Post(action);

        public Ticker CreateTicker() => Phone.Current.Ticker;

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        /// <summary>Android's text sizes, in scaled pixels.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new PhoneStorage();

        public void OpenUriAction(Uri uri) => Phone.Current.Opened(uri.ToString());

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            // The timer fires on a thread-pool thread every interval and posts the callback to the
            // UI loop. The next tick is therefore counted from the last tick, not from the end of
            // the callback, as Android's handler-based timer does.
            timer = new Timer(_ => Phone.Current.Post(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication() => Phone.Current.Quit();

        /// <summary>The phone lays nothing out: every view asks for one line of a list.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color color) =>
            new global::Android.Graphics.Color((int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255), (int)(color.A * 255));
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    /// <summary>
    /// A renderer: the phone creates it for a shown element that has one exported and gives it the
    /// element; property changes of the element reach OnElementPropertyChanged.
    /// </summary>
    public abstract class VisualElementRenderer<TElement> : global::Android.Views.View, IVisualElementRenderer where TElement : VisualElement
    {
        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public global::Android.Content.Context Context => Forms.Context;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = (TElement)element;
            if (Element != null)
                Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        public void UpdateLayout() { }

        /// <summary>
        /// Takes the size from the element's Width and Height, clamped at zero and multiplied by
        /// the screen density, not from the native view's bounds.
        /// </summary>
        public void GetDrawingRect(global::Android.Graphics.Rect rect)
        {
            var density = Resources.DisplayMetrics.Density;
            rect.Left = rect.Top = 0;
            rect.Right = (int)(Math.Max(0, Element.Width) * density);
            rect.Bottom = (int)(Math.Max(0, Element.Height) * density);
        }

        protected virtual bool DrawChild(global::Android.Graphics.Canvas canvas, global::Android.Views.View child, long drawingTime) => true;

        protected virtual global::Android.Views.View NativeView => this;

        /// <summary>The phone draws the renderer when it shows the screen.</summary>
        internal bool Draw(global::Android.Graphics.Canvas canvas) => DrawChild(canvas, NativeView, 0);
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control) => Control = control;

        protected override global::Android.Views.View NativeView => Control;
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            if (Control == null)
                SetNativeControl(new global::Android.Widget.TextView());
            if (e.NewElement != null)
                Control.Text = e.NewElement.Text;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Label.TextProperty.PropertyName)
                Control.Text = Element.Text;
        }
    }

    /// <summary>
    /// The web view: a page at an address loads on the UI loop once the view is shown, raising
    /// Navigating and then Navigated (success) for that address, as Android's web view does.
    /// </summary>
    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Views.View>, IWebViewDelegate
    {
        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e) => e.NewElement?.Source?.Load(this);

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == WebView.SourceProperty.PropertyName)
                Element.Source?.Load(this);
        }

        /// <summary>
        /// Does nothing, so an HTML source raises no Navigating or Navigated event here.
        /// </summary>
        public void LoadHtml(string html, string baseUrl) { }

        /// <summary>
        /// No page is fetched: both events are posted together and the result is always Success.
        /// Navigated follows even when a Navigating handler sets Cancel, which on Android stops the
        /// load.
        /// </summary>
        public void LoadUrl(string url)
        {
            var controller = (IWebViewController)Element;
            var source = Element.Source;
            Device.BeginInvokeOnMainThread(() =>
            {
                controller.SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url));
                controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success));
            });
        }
    }

    /// <summary>
    /// Keeps the tabs of the activity's tab layout and action bar as the tab page's children.
    /// </summary>
    public class TabbedRenderer : VisualElementRenderer<TabbedPage>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
        {
            if (e.OldElement != null)
            {
                e.OldElement.PagesChanged -= PagesChanged;
                e.OldElement.CurrentPageChanged -= CurrentPageChanged;
            }
            if (e.NewElement != null)
            {
                e.NewElement.PagesChanged += PagesChanged;
                e.NewElement.CurrentPageChanged += CurrentPageChanged;
                PagesChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Tabs get the pages' titles but no icons, so their Icon stays 0 and the screen lists them
        /// by text.
        /// </summary>
        void PagesChanged(object sender, EventArgs e)
        {
            var activity = (global::Android.App.Activity)Context;
            activity.ActionBar.Tabs.Clear();
            activity.ActionBar.Tabs.AddRange(Element.Children.Select(p => new global::Android.App.ActionBar.Tab().SetText(p.Title)));
            var tabLayout = activity.Views.Values.OfType<global::Android.Support.Design.Widget.TabLayout>().FirstOrDefault();
            if (tabLayout == null)
                return;
            tabLayout.Tabs.Clear();
            tabLayout.Tabs.AddRange(Element.Children.Select(p => new global::Android.Support.Design.Widget.TabLayout.Tab().SetText(p.Title)));
            CurrentPageChanged(this, EventArgs.Empty);
        }

        void CurrentPageChanged(object sender, EventArgs e)
        {
            var tabLayout = ((global::Android.App.Activity)Context).Views.Values.OfType<global::Android.Support.Design.Widget.TabLayout>().FirstOrDefault();
            if (tabLayout != null)
                tabLayout.SelectedTabPosition = Element.Children.IndexOf(Element.CurrentPage);
        }
    }

    public class CellRenderer : IRegisterable { }

    public class ViewCellRenderer : CellRenderer { }

    /// <summary>
    /// The activity that hosts a Xamarin.Forms application: it inflates its tab and toolbar layouts,
    /// and tells the application when it starts, sleeps and resumes.
    /// </summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        Application application;
        bool started, paused;

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Inflate(TabLayoutResource);
            Inflate(ToolbarResource);
        }

        /// <summary>
        /// Reads the app's layout of that id (its name from the app's Resource class, its file
        /// embedded beside it) and keeps each view that has an id.
        /// </summary>
        void Inflate(int layout)
        {
            var assembly = GetType().Assembly;
            // Layouts come from the app's own assembly, found through its Resource class and an
            // embedded layout/NAME.axml. When either is missing, nothing is inflated and no error
            // is raised, where Android would fail to inflate.
            var resource = assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            var name = resource?.GetNestedType("Layout").GetFields().FirstOrDefault(f => (int)f.GetValue(null) == layout)?.Name;
            using var stream = name == null ? null : assembly.GetManifestResourceStream($"layout/{name}.axml");
            if (stream == null)
                return;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            foreach (var node in XDocument.Load(stream).Descendants())
            {
                var id = (string)node.Attribute(android + "id");
                if (id == null)
                    continue;
                var field = resource.GetNestedType("Id").GetField(id.Substring(id.IndexOf('/') + 1));
                // Each element with an id becomes a bare View, or a TabLayout when its tag ends in
                // TabLayout. Its attributes, text and children are not kept.
                global::Android.Views.View view = node.Name.LocalName.EndsWith("TabLayout") ? new global::Android.Support.Design.Widget.TabLayout() : new global::Android.Views.View();
                view.Id = (int)field.GetValue(null);
                Views[view.Id] = view;
            }
        }

        protected void LoadApplication(Application application)
        {
            this.application = application;
            Phone.Current.Load(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!started)
            {
                started = true;
                application?.SendStart();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (paused)
            {
                paused = false;
                application?.SendResume();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            paused = true;
            application?.SendSleep();
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            if (Control == null)
                SetNativeControl(new global::Android.Widget.EditText());
            if (e.NewElement != null)
                Control.Text = e.NewElement.SelectedItem?.ToString();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Picker.SelectedIndexProperty.PropertyName)
                Control.Text = Element.SelectedItem?.ToString();
        }
    }
}
