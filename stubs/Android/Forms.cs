// Stand-in for the Xamarin.Forms Android platform's start-up: Forms.Init sets Xamarin.Forms'
// platform services for this phone (main thread, timers, text measuring, screen, idiom Phone,
// runtime platform Android) and registers what the [assembly: Dependency / ExportRenderer /
// ExportEffect] attributes name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }

        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals)
        {
        }
    }

    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        [Obsolete("Context is obsolete; use a local context instead.")]
        public static global::Android.Content.Context Context { get; private set; }

        internal static global::Android.Content.Context ActivityContext { get; private set; }

        public static void Init(global::Android.Content.Context activity, Bundle bundle)
        {
            ActivityContext = activity;
#pragma warning disable CS0618
            Context = activity;
#pragma warning restore CS0618
            var looper = Looper.MainLooper ?? Looper.PrepareMainLooper();
            Device.PlatformServices = new AndroidPlatformServices(looper, activity);
            Device.Info = new AndroidDeviceInfo();
            // The idiom is always Phone, while the real Init picks Tablet on wide screens.
            Device.SetIdiom(TargetIdiom.Phone);
            // Flow direction is fixed to left-to-right instead of following the device's layout
            // direction.
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            Ticker.SetDefault(new AndroidTicker(looper));
            if (!IsInitialized)
            {
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                // Only ExportRenderer attributes are scanned, where the real Android Init also
                // registers those for cells, image source handlers and fonts.
                Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            }
            IsInitialized = true;
        }
    }

    /// <summary>The phone's screen: 1080 x 1920 pixels at 3 pixels per unit, portrait.</summary>
    sealed class AndroidDeviceInfo : DeviceInfo
    {
        public AndroidDeviceInfo()
        {
            // Orientation is set once and never follows rotation as the real device info does.
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(global::Android.Util.DisplayMetrics.ScreenWidthPixels, global::Android.Util.DisplayMetrics.ScreenHeightPixels);

        public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);

        public override double ScalingFactor => global::Android.Util.DisplayMetrics.ScreenDensity;
    }

    /// <summary>Animations: the phone runs with animations off (as with Android's "remove
    /// animations" setting), so each one ends at once; a tick that is still asked for runs on the
    /// main thread.</summary>
    sealed class AndroidTicker : Ticker
    {
        readonly Looper looper;
        bool enabled;

        public AndroidTicker(Looper looper)
        {
            this.looper = looper;
        }

        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
            enabled = true;
            looper.Post(Tick);
        }

        protected override void DisableTimer()
        {
            enabled = false;
        }

        void Tick()
        {
            if (!enabled)
                return;
            SendFinish();
            if (enabled)
                looper.PostDelayed(Tick, TimeSpan.FromMilliseconds(16));
        }
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // Styles hold just a font size each, not the Android text appearances the real
            // provider maps them to.
            var dictionary = new ResourceDictionary();
            dictionary[Device.Styles.TitleStyleKey] = LabelStyle(24);
            dictionary[Device.Styles.SubtitleStyleKey] = LabelStyle(16);
            dictionary[Device.Styles.BodyStyleKey] = LabelStyle(14);
            dictionary[Device.Styles.CaptionStyleKey] = LabelStyle(12);
            dictionary[Device.Styles.ListItemTextStyleKey] = LabelStyle(16);
            dictionary[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14);
            return dictionary;
        }

        static Style LabelStyle(double size)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = size });
            return style;
        }
    }

    sealed class AndroidPlatformServices : IPlatformServices
    {
        readonly Looper looper;
        readonly global::Android.Content.Context context;

        public AndroidPlatformServices(Looper looper, global::Android.Content.Context context)
        {
            this.looper = looper;
            this.context = context;
        }

        public bool IsInvokeRequired => !looper.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light; the real service follows the phone's night-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => looper.Post(action);

        public Ticker CreateTicker() => new AndroidTicker(looper);

        public Assembly[] GetAssemblies()
        {
            var all = AppDomain.CurrentDomain.GetAssemblies().ToList();
            var app = context?.GetType().Assembly;
            if (app != null && !all.Contains(app))
                all.Add(app);
            return all.ToArray();
        }

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                return string.Concat(bytes.Select(b => b.ToString("x2")));
            }
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default:
                    return targetElementType == typeof(Button) ? 14 : 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            if (uri.IsFile)
                return File.OpenRead(uri.LocalPath);
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
            {
                var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    return null;
                var memory = new MemoryStream(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
                return memory;
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage();

        /// <summary>Opening a uri asks another app to show it; the uris opened are kept here.</summary>
        public static List<Uri> OpenedUris { get; } = new List<Uri>();

        public void OpenUriAction(Uri uri)
        {
            // Nothing is launched, unlike the real platform, which starts a view activity for the
            // uri.
            lock (OpenedUris)
                OpenedUris.Add(uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Fire()
            {
                if (callback())
                    looper.PostDelayed(Fire, interval);
            }
            looper.PostDelayed(Fire, interval);
        }

        public void QuitApplication()
        {
            (context as global::Android.App.Activity)?.Finish();
        }

        /// <summary>
        /// Sizes are TextMeasure's estimates rather than measurements of native Android views, so
        /// font files, themes and wrapping at word breaks play no part.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            => TextMeasure.NativeSize(view, widthConstraint, heightConstraint);
    }

    sealed class IsolatedStorage : IIsolatedStorageFile
    {
        static string Root => Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.Create), ".isolated-storage");

        static string Full(string path) => Path.Combine(Root, path.TrimStart('/'));

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            => Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    /// <summary>The size the phone's widgets take: text is measured with an average glyph width of
    /// 0.55 em and a line height of 1.2 em, wrapped at the width available.</summary>
    public static class TextMeasure
    {
        public static Size Text(string text, double fontSize, double widthConstraint, bool wrap = true, int maxLines = -1)
        {
            if (fontSize <= 0)
                fontSize = 14;
            double charWidth = fontSize * 0.55;
            double lineHeight = Math.Ceiling(fontSize * 1.2);
            if (string.IsNullOrEmpty(text))
                return new Size(0, lineHeight);
            double width = 0;
            int lines = 0;
            foreach (var paragraph in text.Replace("\r", "").Split('\n'))
            {
                double w = paragraph.Length * charWidth;
                if (wrap && !double.IsInfinity(widthConstraint) && widthConstraint > 0 && w > widthConstraint)
                {
                    lines += (int)Math.Ceiling(w / widthConstraint);
                    width = widthConstraint;
                }
                else
                {
                    lines++;
                    width = Math.Max(width, !double.IsInfinity(widthConstraint) && widthConstraint > 0 ? Math.Min(w, widthConstraint) : w);
                }
            }
            if (maxLines > 0)
                lines = Math.Min(lines, maxLines);
            return new Size(Math.Ceiling(width), lines * lineHeight);
        }

        public static SizeRequest NativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            Size size;
            switch (view)
            {
                case Label label:
                    {
                        var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                        bool wrap = label.LineBreakMode == LineBreakMode.WordWrap || label.LineBreakMode == LineBreakMode.CharacterWrap;
                        size = Text(text, label.FontSize, widthConstraint - label.Padding.HorizontalThickness, wrap, label.MaxLines);
                        size = new Size(size.Width + label.Padding.HorizontalThickness, size.Height + label.Padding.VerticalThickness);
                        break;
                    }
                case Button button:
                    {
                        var t = Text(button.Text, button.FontSize, widthConstraint - 32, false);
                        size = new Size(t.Width + 32, Math.Max(48, t.Height + 28));
                        break;
                    }
                case Entry entry:
                    {
                        var t = Text(string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text, entry.FontSize, double.PositiveInfinity, false);
                        size = new Size(Math.Max(t.Width + 8, 40), Math.Max(45, t.Height + 24));
                        break;
                    }
                case Editor editor:
                    {
                        var t = Text(string.IsNullOrEmpty(editor.Text) ? editor.Placeholder : editor.Text, editor.FontSize, widthConstraint);
                        size = new Size(Math.Max(t.Width, 40), Math.Max(45, t.Height + 24));
                        break;
                    }
                case SearchBar search:
                    size = new Size(200, 48);
                    break;
                case Picker picker:
                    {
                        var t = Text(picker.SelectedItem?.ToString() ?? picker.Title, picker.FontSize, double.PositiveInfinity, false);
                        size = new Size(Math.Max(t.Width + 8, 40), 45);
                        break;
                    }
                case DatePicker _:
                case TimePicker _:
                    size = new Size(100, 45);
                    break;
                case Switch _:
                    size = new Size(52, 32);
                    break;
                case CheckBox _:
                    size = new Size(32, 32);
                    break;
                case Slider _:
                    size = new Size(100, 32);
                    break;
                case Stepper _:
                    size = new Size(100, 48);
                    break;
                case ActivityIndicator _:
                    size = new Size(48, 48);
                    break;
                case ProgressBar _:
                    size = new Size(100, 4);
                    break;
                default:
                    size = new Size(0, 0);
                    break;
            }
            return new SizeRequest(size, size);
        }
    }
}
