/*
 * Adapts a C# delegate to the Google Play services IOnCompleteListener interface: OnComplete
 * passes the finished Task to the handler and does nothing when the handler is null.
 */
using System;
using Android.Gms.Tasks;
using Android.Runtime;
using Object = Java.Lang.Object;

namespace LANTALIO.Droid
{
    public delegate void OnCompleteHandler(Task task);

    class OnCompleteHandlerListener : Object, IOnCompleteListener, IJavaObject, IDisposable
    {
        private readonly OnCompleteHandler _handler;

        public OnCompleteHandlerListener(OnCompleteHandler handler)
        {
            _handler = handler;
        }

        public void OnComplete(Task task)
        {
            _handler?.Invoke(task);
        }
    }
}
