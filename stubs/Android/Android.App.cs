// Stand-in for Android.App (Application, Activity, the manifest attributes) and Android.Views'
// ContextThemeWrapper: the lifecycle calls Android makes are public Perform* members here, for the
// host that plays Android's part.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
        public string Label { get; set; }
    }

    public class Application : ContextWrapper
    {
        public Application() : base(null)
        {
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(null)
        {
        }

        public static Context Context { get; private set; }

        public override Context ApplicationContext => this;

        public virtual void OnCreate()
        {
            Context = this;
        }
    }

    public class Activity : Android.Views.ContextThemeWrapper
    {
        readonly Dictionary<int, Intent> pending = new Dictionary<int, Intent>();

        public Activity() : base(Application.Context)
        {
        }

        public Application Application => Application.Context as Application;

        public override Context ApplicationContext => (Context)Application ?? this;

        public Android.Views.Window Window { get; } = new Android.Views.Window();

        public bool IsFinishing { get; private set; }

        public override string PackageName => "com.hockeylegacymanager.a21";

        public override Android.Content.Res.AssetManager Assets { get; } = new Android.Content.Res.AssetManager();

        public override Android.Content.PM.PackageManager PackageManager { get; } = new Android.Content.PM.PackageManager();

        public override ContentResolver ContentResolver { get; } = new ContentResolver();

        public override Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();

        /// <summary>The permissions asked for with RequestPermissions, in order.</summary>
        public List<string> RequestedPermissions { get; } = new List<string>();

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual bool OnKeyDown([GeneratedEnum] Android.Views.Keycode keyCode, Android.Views.KeyEvent e) => false;

        public virtual bool OnGenericMotionEvent(Android.Views.MotionEvent e) => false;

        /// <summary>The back button with nothing else to do closes the activity.</summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        public void Finish()
        {
            IsFinishing = true;
        }

        /// <summary>Another activity started for a result (a picker). It answers later through
        /// <see cref="PerformActivityResult"/>.</summary>
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            pending[requestCode] = intent;
        }

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            RequestedPermissions.AddRange(permissions);
        }

        /// <summary>The request codes of the activities started for a result and not answered yet.</summary>
        public IReadOnlyCollection<int> PendingRequests => pending.Keys;

        /// <summary>The intent of the pending request, or null.</summary>
        public Intent GetPendingRequest(int requestCode) => pending.TryGetValue(requestCode, out var i) ? i : null;

        // What Android does to the activity (the host calls these).
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        public void PerformStart() => OnStart();

        public void PerformResume() => OnResume();

        public void PerformPause() => OnPause();

        public void PerformActivityResult(int requestCode, Result resultCode, Intent data)
        {
            pending.Remove(requestCode);
            OnActivityResult(requestCode, resultCode, data);
        }
    }
}

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper(Context @base) : base(@base)
        {
        }
    }
}
