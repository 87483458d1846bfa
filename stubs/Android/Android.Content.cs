// Stand-in for Android.Content (+ .PM, .Res), Android.Util, Android.Net, Android.Manifest,
// Android.Provider and Android.Text: what the Android head calls, working on this machine's files.
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string InputService = "input";

        /// <summary>
        /// Returns this fixed string for every context, where Android reports the package name of
        /// the installed app.
        /// </summary>
        public virtual string PackageName => "com.hockeylegacymanager.a21";

        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();

        public virtual Android.Content.Res.AssetManager Assets { get; } = new Android.Content.Res.AssetManager();

        public virtual Android.Content.PM.PackageManager PackageManager { get; } = new Android.Content.PM.PackageManager();

        public virtual Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();

        public virtual Context ApplicationContext => this;

        /// <summary>Starts the activity the intent names. This phone has no other apps: an intent
        /// meant for another app finds none, as on a phone where it is not installed.</summary>
        public virtual void StartActivity(Intent intent)
        {
            // Always throws, whatever the intent names, where Android starts a matching activity
            // whenever one is installed.
            throw new ActivityNotFoundException("No Activity found to handle " + intent);
        }

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            // Only the input service name gives a service in this stub; every other name gives
            // null, where Android returns the matching system service for each of its known names.
            if (name == InputService)
                return Android.Hardware.Input.InputManager.Instance;
            return null;
        }
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper(Context @base)
        {
            BaseContext = @base;
        }

        public Context BaseContext { get; }

        public override string PackageName => BaseContext?.PackageName ?? base.PackageName;

        public override ContentResolver ContentResolver => BaseContext?.ContentResolver ?? base.ContentResolver;

        public override Android.Content.Res.AssetManager Assets => BaseContext?.Assets ?? base.Assets;

        public override Android.Content.PM.PackageManager PackageManager => BaseContext?.PackageManager ?? base.PackageManager;

        public override Android.Content.Res.Resources Resources => BaseContext?.Resources ?? base.Resources;

        public override Context ApplicationContext => BaseContext?.ApplicationContext ?? this;

        public override void StartActivity(Intent intent)
        {
            if (BaseContext != null)
                BaseContext.StartActivity(intent);
            else
                base.StartActivity(intent);
        }

        public override Java.Lang.Object GetSystemService(string name) => BaseContext?.GetSystemService(name) ?? base.GetSystemService(name);
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionChooser = "android.intent.action.CHOOSER";

        public Intent()
        {
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; private set; }

        public string Type { get; private set; }

        public Android.Net.Uri Data { get; set; }

        /// <summary>For a chooser, the intent the user picks an app for.</summary>
        public Intent Target { get; private set; }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri uri)
        {
            Data = uri;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent { Action = ActionChooser, Target = target, Title = title };
        }

        public string Title { get; private set; }

        public override string ToString() => "Intent { act=" + Action + (Data != null ? " dat=" + Data : "") + (Type != null ? " typ=" + Type : "") + " }";
    }

    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>Opens the content a uri names: here, files of this machine (file: or a path).</summary>
        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            // Whatever the scheme, the uri's Path is opened as a local file, so a content: uri is
            // not resolved through a content provider as it would be on Android.
            return File.OpenRead(uri.Path);
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>The user of this phone has granted the app what it asks for.</summary>
        public Permission CheckPermission(string permName, string pkgName) => Permission.Granted;
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        /// <summary>The app's assets: the Assets folder shipped beside the program.</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets");

        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Root, fileName));
    }

    public class Resources : Java.Lang.Object
    {
        /// <summary>The app's resources: the Resources folder shipped beside the program
        /// (Resources/drawable/NAME.png and the like).</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly Dictionary<int, string> files = new Dictionary<int, string>();

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        /// <summary>The id of resource NAME of type defType, 0 when there is none.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var file = Find(name, defType);
            if (file == null)
                return 0;
            // The id is built from the string's hash code and defPackage is ignored, where Android
            // takes the id the build assigned in the package named. For example, defType drawable
            // and name icon give 0x7f000000 combined with the low 24 bits of the hash of
            // drawable/icon.
            int id = 0x7f000000 | ((defType + "/" + name).GetHashCode() & 0xffffff);
            lock (files)
                files[id] = file;
            return id;
        }

        internal static string Find(string name, string defType)
        {
            if (string.IsNullOrEmpty(name) || !Directory.Exists(Root))
                return null;
            // Any folder whose name starts with defType matches, such as drawable-hdpi for
            // drawable, and the first file found is taken, where Android picks the qualified
            // folder that best fits the device's configuration.
            foreach (var dir in Directory.GetDirectories(Root, defType + "*"))
            {
                foreach (var f in Directory.GetFiles(dir, name + ".*"))
                    return f;
            }
            return null;
        }

        public static string GetFile(int id)
        {
            lock (files)
                return files.TryGetValue(id, out var f) ? f : null;
        }
    }
}

namespace Android.Util
{
    /// <summary>The phone's screen: 1080 x 1920 pixels at density 3 (360 x 640 dp).</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public static int ScreenWidthPixels { get; set; } = 1080;
        public static int ScreenHeightPixels { get; set; } = 1920;
        public static float ScreenDensity { get; set; } = 3f;

        public int WidthPixels => ScreenWidthPixels;
        public int HeightPixels => ScreenHeightPixels;
        public float Density => ScreenDensity;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public string Scheme
        {
            get
            {
                int i = text.IndexOf(':');
                return i > 0 ? text.Substring(0, i) : null;
            }
        }

        /// <summary>The path part (for file: uris and plain paths, the file's path).</summary>
        public string Path
        {
            get
            {
                if (text.StartsWith("file://"))
                    return System.Uri.UnescapeDataString(text.Substring("file://".Length));
                if (Scheme == null || text.StartsWith("/"))
                    return text;
                try
                {
                    return new System.Uri(text).AbsolutePath;
                }
                catch (UriFormatException)
                {
                    return text;
                }
            }
        }

        public override string ToString() => text;
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 0x1,
        TextFlagNoSuggestions = 0x80000
    }
}
