// Stand-ins for the Android-side services the Android head calls: Google Play ads (Android.Gms.Ads:
// an ad network with nothing to show), Play Services tasks, Firebase app and analytics and AppCenter
// (they record and send nothing), Plugin.CurrentActivity and Xamarin.Essentials' Platform.Init.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Android.Gms.Ads
{
    public class AdRequest : Java.Lang.Object
    {
        public const int ErrorCodeNoFill = 3;

        AdRequest()
        {
        }

        public class Builder : Java.Lang.Object
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize : Java.Lang.Object
    {
        AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        public static AdSize SmartBanner { get; } = new AdSize(-1, -2);
    }

    public abstract class AdListener : Java.Lang.Object
    {
        public virtual void OnAdFailedToLoad(int errorCode)
        {
        }

        public virtual void OnAdLoaded()
        {
        }
    }

    /// <summary>The ad network answers every request, on the main thread, that it has no ad.</summary>
    static class AdNetwork
    {
        /// <summary>
        /// Every load fails with the no-fill code. The failure is posted to the main looper when
        /// there is one, and otherwise reported at once on the caller's thread. The real SDK
        /// fetches an ad and may report OnAdLoaded.
        /// </summary>
        public static void Answer(AdListener listener)
        {
            if (listener == null)
                return;
            var looper = Android.OS.Looper.MainLooper;
            if (looper != null)
                looper.Post(() => listener.OnAdFailedToLoad(AdRequest.ErrorCodeNoFill));
            else
                listener.OnAdFailedToLoad(AdRequest.ErrorCodeNoFill);
        }
    }

    public class AdView : Android.Views.ViewGroup
    {
        public AdView(Context context) : base(context)
        {
        }

        public AdSize AdSize { get; set; }

        public string AdUnitId { get; set; }

        public AdListener AdListener { get; set; }

        public void LoadAd(AdRequest request) => AdNetwork.Answer(AdListener);
    }

    public class InterstitialAd : Java.Lang.Object
    {
        public InterstitialAd(Context context)
        {
        }

        public AdListener AdListener { get; set; }

        public string AdUnitId { get; set; }

        /// <summary>Never: the network has no ad.</summary>
        public bool IsLoaded { get; private set; }

        public void LoadAd(AdRequest request) => AdNetwork.Answer(AdListener);

        /// <summary>With no ad loaded nothing is shown.</summary>
        public void Show()
        {
        }
    }
}

namespace Android.Gms.Tasks
{
    public abstract class Task : Java.Lang.Object
    {
        public abstract bool IsComplete { get; }
        public abstract bool IsSuccessful { get; }
    }

    public interface IOnCompleteListener : Android.Runtime.IJavaObject
    {
        void OnComplete(Task task);
    }
}

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        static FirebaseApp instance;

        FirebaseApp()
        {
        }

        public static FirebaseApp Instance => instance;

        public static FirebaseApp InitializeApp(Context context)
        {
            return instance ?? (instance = new FirebaseApp());
        }
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();

        /// <summary>The events logged, in order (nothing is sent).</summary>
        public static List<string> LoggedEvents { get; } = new List<string>();

        public static FirebaseAnalytics GetInstance(Context context) => instance;

        /// <summary>
        /// Only the event name is kept; the parameters bundle is ignored.
        /// </summary>
        public void LogEvent(string name, Android.OS.Bundle parameters)
        {
            lock (LoggedEvents)
                LoggedEvents.Add(name);
        }
    }
}

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static bool Configured { get; private set; }

        /// <summary>Starts the services; nothing is ever sent.</summary>
        public static void Start(string appSecret, params Type[] services)
        {
            Configured = true;
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        /// <summary>
        /// Empty here, whereas the real method queues the event for sending.
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorReport
    {
        public string Id { get; set; }
    }

    public class ErrorAttachmentLog
    {
        ErrorAttachmentLog(string text, string fileName)
        {
            Text = text;
            FileName = fileName;
        }

        public string Text { get; }

        public string FileName { get; }

        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) => new ErrorAttachmentLog(text, fileName);
    }

    public class SendingErrorReportEventArgs : EventArgs
    {
        public ErrorReport Report { get; set; }
    }

    public delegate void SendingErrorReportEventHandler(object sender, SendingErrorReportEventArgs e);

    public delegate ErrorAttachmentLog[] GetErrorAttachmentsCallback(ErrorReport report);

    public class TrackedError
    {
        public Exception Exception { get; set; }
        public IDictionary<string, string> Properties { get; set; }
        public ErrorAttachmentLog[] Attachments { get; set; }
    }

    public class Crashes
    {
        /// <summary>Raised before a crash report is sent; nothing is sent, so never.</summary>
        public static event SendingErrorReportEventHandler SendingErrorReport;

        /// <summary>
        /// Stored but never invoked in this stub; the real library calls it while sending a crash
        /// report.
        /// </summary>
        public static GetErrorAttachmentsCallback GetErrorAttachments { get; set; }

        /// <summary>The errors tracked, in order (nothing is sent).</summary>
        public static List<TrackedError> TrackedErrors { get; } = new List<TrackedError>();

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            lock (TrackedErrors)
                TrackedErrors.Add(new TrackedError { Exception = exception, Properties = properties, Attachments = attachments });
        }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        Context AppContext { get; }
        void Init(Application application);
        void Init(Activity activity, Android.OS.Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    class CurrentActivityImplementation : ICurrentActivity
    {
        Application application;

        public Activity Activity { get; set; }

        public Context AppContext => (Context)application ?? Activity?.ApplicationContext;

        /// <summary>
        /// Only stores the application. The real plugin also registers lifecycle callbacks so that
        /// Activity follows the foreground activity, which never happens here.
        /// </summary>
        public void Init(Application application) => this.application = application;

        public void Init(Activity activity, Android.OS.Bundle bundle) => Activity = activity;
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        /// <summary>
        /// Only keeps the activity; the bundle is ignored, and no lifecycle tracking starts as it
        /// does in Xamarin.Essentials.
        /// </summary>
        public static void Init(Activity activity, Android.OS.Bundle bundle)
        {
            CurrentActivity = activity;
        }
    }
}
