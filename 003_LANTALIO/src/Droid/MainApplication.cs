/*
 * Android creates this Application subclass before any activity; it registers the current-activity
 * plugin with the whole application, and MainActivity later initializes that plugin again.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;

namespace LANTALIO.Droid
{
    [Application(Debuggable = false)]
    public class MainApplication : Application
    {
        public MainApplication(IntPtr handle, JniHandleOwnership transer)
            : base(handle, transer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this);
        }
    }
}
