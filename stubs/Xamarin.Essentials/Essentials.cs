// Stand-in for Xamarin.Essentials: the served package's netstandard build only throws, and its
// working part is the phone's. This assembly of the same name carries the members the game calls,
// answering as a phone would on this machine: a phone's screen, a secure store kept in a file
// (empty on a clean phone), no network, the app's version, and a mail app that files the message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>Screen size in pixels and the pixel density (pixels per device-independent unit).</summary>
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }

        public override string ToString() => $"Height: {Height}, Width: {Width}, Density: {Density}";
    }

    public static class DeviceDisplay
    {
        /// <summary>The phone's screen: 1080 x 1920 pixels at density 3, i.e. 360 x 640 units, portrait.
        /// The head may set another screen.</summary>
        public static DisplayInfo MainDisplayInfo { get; set; } = new DisplayInfo(1080, 1920, 3);
    }

    /// <summary>Values kept in a file of the app's private folder: they survive restarts, and a clean
    /// phone starts with none.</summary>
    public static class SecureStorage
    {
        static readonly object gate = new object();

        static string StoreFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), ".xamarinessentials", "securestorage.txt");

        /// <summary>The value under key, or null when there is none.</summary>
        public static Task<string> GetAsync(string key)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(key))
                    throw new ArgumentNullException(nameof(key));
                lock (gate)
                    return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
            }
            catch (Exception e)
            {
                return Task.FromException<string>(e);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(key))
                    throw new ArgumentNullException(nameof(key));
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                lock (gate)
                {
                    var values = Read();
                    values[key] = value;
                    Directory.CreateDirectory(Path.GetDirectoryName(StoreFile));
                    // One entry a line: the key and value, each escaped so neither holds a tab or line break.
                    File.WriteAllLines(StoreFile, values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
                }
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }

        static Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>();
            if (File.Exists(StoreFile))
            {
                foreach (var line in File.ReadAllLines(StoreFile))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0)
                        values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                }
            }
            return values;
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");

        static string Unescape(string s)
        {
            var sb = new System.Text.StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'r' ? '\r' : n == 'n' ? '\n' : n);
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public static class Connectivity
    {
        /// <summary>The phone is online: the cloud stand-ins answer from this machine, while the store
        /// stays out of reach (see LatestVersion and InAppBilling). A test may take it offline.
        /// Plugin.Connectivity's stand-in answers from this too.</summary>
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    /// <summary>The app's version: that of the program that runs it (the phone's installed package).</summary>
    public static class VersionTracking
    {
        static Version AppVersion => (Assembly.GetEntryAssembly() ?? typeof(VersionTracking).Assembly).GetName().Version ?? new Version(1, 0, 0, 0);

        /// <summary>Major.minor.build, e.g. "1.0.0".</summary>
        public static string CurrentVersion => AppVersion.ToString(3);

        /// <summary>The build number, e.g. "0".</summary>
        public static string CurrentBuild => Math.Max(AppVersion.Revision, 0).ToString();
    }

    public class EmailAttachment
    {
        public EmailAttachment(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class EmailMessage
    {
        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    /// <summary>The mail app: a composed message is filed in an outbox folder of this machine, one
    /// numbered folder a message, holding copies of its attachments.</summary>
    public static class Email
    {
        static readonly object gate = new object();

        public static string OutboxFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), ".xamarinessentials", "outbox");

        public static Task ComposeAsync(EmailMessage message)
        {
            try
            {
                if (message == null)
                    throw new ArgumentNullException(nameof(message));
                lock (gate)
                {
                    Directory.CreateDirectory(OutboxFolder);
                    int n = Directory.GetDirectories(OutboxFolder).Length + 1;
                    string folder = Path.Combine(OutboxFolder, n.ToString("D4"));
                    Directory.CreateDirectory(folder);
                    foreach (var attachment in message.Attachments ?? new List<EmailAttachment>())
                        File.Copy(attachment.FullPath, Path.Combine(folder, Path.GetFileName(attachment.FullPath)), true);
                }
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }
    }

    public static class ExperimentalFeatures
    {
        static readonly HashSet<string> enabled = new HashSet<string>();

        public static void Enable(params string[] featureNames)
        {
            lock (enabled)
                foreach (var name in featureNames ?? new string[0])
                    enabled.Add(name);
        }
    }
}
