// Stand-in for Android.Widget: the widgets the Android head creates or configures (TextView,
// EditText, ImageView, ListView) and Toast, whose messages the host shows on the screen.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        static readonly List<string> shown = new List<string>();

        Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        public string Text { get; }

        public ToastLength Duration { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);

        public void Show()
        {
            // Only appends Text to the list TakeShown drains; unlike Android, nothing is drawn and
            // Duration is unused.
            lock (shown)
                shown.Add(Text);
        }

        /// <summary>The messages shown since the last call (the host prints them with the screen).</summary>
        public static string[] TakeShown()
        {
            lock (shown)
            {
                var all = shown.ToArray();
                shown.Clear();
                return all;
            }
        }
    }

    public class TextView : Android.Views.View
    {
        public TextView(Context context) : base(context)
        {
        }

        public Android.Text.InputTypes InputType { get; set; }

        public void SetRawInputType(Android.Text.InputTypes type) => InputType = type;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class ImageView : Android.Views.View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public Android.Net.Uri ImageUri { get; private set; }

        public Android.Graphics.Drawables.Drawable Drawable { get; private set; }

        public void SetImageURI(Android.Net.Uri uri)
        {
            ImageUri = uri;
            // Unlike Android, where Drawable then holds the image loaded from the uri, it becomes
            // null here.
            Drawable = null;
        }

        public void SetImageDrawable(Android.Graphics.Drawables.Drawable drawable)
        {
            Drawable = drawable;
            ImageUri = null;
        }
    }

    public class ListView : Android.Views.ViewGroup
    {
        public ListView(Context context) : base(context)
        {
        }
    }
}
