// Stand-in for Android.Views (View, ViewGroup, Window, input events and devices) and
// Android.Hardware.Input (InputManager): views keep their listeners, which the host fires as a
// finger would (PerformClick, PerformLongClick); input devices are what is plugged into the phone.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public class View : Java.Lang.Object
    {
        readonly List<View> children = new List<View>();

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public Android.Content.Res.Resources Resources => Context?.Resources ?? new Android.Content.Res.Resources();

        public ViewStates Visibility { get; set; }

        public bool Clickable { get; set; }

        public bool LongClickable { get; set; }

        public bool NestedScrollingEnabled { get; set; }

        public View Parent { get; private set; }

        public Android.Graphics.Drawables.Drawable Background { get; private set; }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public event EventHandler Click;

        public event EventHandler<LongClickEventArgs> LongClick;

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public bool HasOnClickListeners => Click != null;

        public bool HasOnLongClickListeners => LongClick != null;

        /// <summary>A tap on the view: its click listeners run. True if there was one.</summary>
        public bool PerformClick()
        {
            var handler = Click;
            if (handler == null)
                return false;
            handler(this, EventArgs.Empty);
            return true;
        }

        /// <summary>A long press on the view: its long-click listeners run. True if one handled it.</summary>
        public bool PerformLongClick()
        {
            var handler = LongClick;
            if (handler == null)
                return false;
            var args = new LongClickEventArgs(true);
            handler(this, args);
            return args.Handled;
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable background) => Background = background;

        public void SetBackground(Android.Graphics.Drawables.Drawable background) => Background = background;

        internal List<View> ChildList => children;

        internal void SetParent(View parent) => Parent = parent;

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => ChildList.Count;

        public View GetChildAt(int index) => ChildList[index];

        public void AddView(View child)
        {
            // A null child or one already added is silently skipped, and a child that has another
            // parent is added without leaving it, where Android throws in each of these cases.
            if (child == null || ChildList.Contains(child))
                return;
            child.SetParent(this);
            ChildList.Add(child);
        }

        public void RemoveView(View child)
        {
            if (ChildList.Remove(child))
                child.SetParent(null);
        }
    }

    public class Window : Java.Lang.Object
    {
        public Android.Graphics.Color StatusBarColor { get; private set; }

        public void SetStatusBarColor(Android.Graphics.Color color) => StatusBarColor = color;
    }

    public enum Axis
    {
        X = 0,
        Y = 1,
        Z = 11,
        Rz = 14,
        HatX = 15,
        HatY = 16,
        Ltrigger = 17,
        Rtrigger = 18
    }

    [Flags]
    public enum InputSourceType
    {
        Unknown = 0,
        Keyboard = 0x101,
        Dpad = 0x201,
        Gamepad = 0x401,
        Touchscreen = 0x1002,
        Joystick = 0x01000010
    }

    public enum Keycode
    {
        Back = 4,
        DpadUp = 19,
        DpadDown = 20,
        DpadLeft = 21,
        DpadRight = 22,
        ButtonA = 96,
        ButtonB = 97,
        ButtonX = 99,
        ButtonY = 100,
        ButtonL1 = 102,
        ButtonR1 = 103,
        ButtonL2 = 104,
        ButtonR2 = 105
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }

        public InputDevice Device { get; set; }
    }

    public class MotionEvent : Java.Lang.Object
    {
        readonly Dictionary<Axis, float> axes = new Dictionary<Axis, float>();

        public MotionEvent(InputDevice device, InputSourceType source)
        {
            Device = device;
            Source = source;
        }

        public InputDevice Device { get; }

        public InputSourceType Source { get; }

        public float GetAxisValue(Axis axis) => axes.TryGetValue(axis, out var v) ? v : 0f;

        /// <summary>Sets an axis; the same event object is read again by repeat loops, so a stick is
        /// released by setting its axes back to 0.</summary>
        public void SetAxisValue(Axis axis, float value) => axes[axis] = value;
    }

    /// <summary>An input device of the phone (the touch screen, a plugged-in gamepad).</summary>
    public class InputDevice : Java.Lang.Object
    {
        static readonly List<InputDevice> devices = new List<InputDevice>();
        static int nextId = 1;

        static InputDevice()
        {
            // The phone's own touch screen is always there.
            devices.Add(new InputDevice("touchscreen", InputSourceType.Touchscreen) { Id = nextId++ });
        }

        public InputDevice(string name, InputSourceType sources)
        {
            Name = name;
            Sources = sources;
        }

        public int Id { get; private set; }

        public string Name { get; }

        public InputSourceType Sources { get; }

        public bool IsVirtual { get; set; }

        public static int[] GetDeviceIds()
        {
            lock (devices)
                return devices.Select(d => d.Id).ToArray();
        }

        public static InputDevice GetDevice(int id)
        {
            lock (devices)
                return devices.FirstOrDefault(d => d.Id == id);
        }

        /// <summary>Plugs the device into the phone; the input manager tells its listeners.</summary>
        public static InputDevice Connect(InputDevice device)
        {
            lock (devices)
            {
                device.Id = nextId++;
                devices.Add(device);
            }
            Android.Hardware.Input.InputManager.Instance.NotifyAdded(device.Id);
            return device;
        }

        /// <summary>Unplugs the device.</summary>
        public static void Disconnect(InputDevice device)
        {
            lock (devices)
                devices.Remove(device);
            Android.Hardware.Input.InputManager.Instance.NotifyRemoved(device.Id);
        }

        /// <summary>A new phone (the host starting the app again): only the touch screen.</summary>
        public static void Reset()
        {
            lock (devices)
                devices.RemoveAll(d => d.Sources != InputSourceType.Touchscreen);
        }

        /// <summary>A standard gamepad: two sticks, a hat, two triggers and the face buttons.</summary>
        public static InputDevice CreateGamepad() => new InputDevice("Gamepad", InputSourceType.Gamepad | InputSourceType.Joystick);

        public MotionRange GetMotionRange(Axis axis, InputSourceType source)
        {
            // Any axis on a joystick device gets a range with a fixed flat of 0.1 and no minimum
            // or maximum, where Android returns null for axes the device lacks and reports the
            // device's own values.
            if ((Sources & InputSourceType.Joystick) != InputSourceType.Joystick || (source & InputSourceType.Joystick) != InputSourceType.Joystick)
                return null;
            return new MotionRange(axis, 0.1f);
        }

        public class MotionRange : Java.Lang.Object
        {
            internal MotionRange(Axis axis, float flat)
            {
                Axis = axis;
                Flat = flat;
            }

            public Axis Axis { get; }

            public float Flat { get; }
        }
    }
}

namespace Android.Hardware.Input
{
    public class InputManager : Java.Lang.Object
    {
        internal static readonly InputManager Instance = new InputManager();

        readonly List<IInputDeviceListener> listeners = new List<IInputDeviceListener>();

        public interface IInputDeviceListener : Android.Runtime.IJavaObject
        {
            void OnInputDeviceAdded(int deviceId);
            void OnInputDeviceChanged(int deviceId);
            void OnInputDeviceRemoved(int deviceId);
        }

        public int[] GetInputDeviceIds() => Android.Views.InputDevice.GetDeviceIds();

        public Android.Views.InputDevice GetInputDevice(int id) => Android.Views.InputDevice.GetDevice(id);

        /// <summary>The listener is told of devices plugged in or out, on the main thread (handler null).</summary>
        public void RegisterInputDeviceListener(IInputDeviceListener listener, Android.OS.Handler handler)
        {
            // The handler argument is ignored: notifications are posted to the main looper when
            // one exists, or else run on the thread that plugs the device in or out, where Android
            // invokes the listener on the given handler, or on the registering thread's looper
            // when the handler is null.
            lock (listeners)
            {
                if (!listeners.Contains(listener))
                    listeners.Add(listener);
            }
        }

        public void UnregisterInputDeviceListener(IInputDeviceListener listener)
        {
            lock (listeners)
                listeners.Remove(listener);
        }

        /// <summary>
        /// Only additions and removals are announced by this manager; OnInputDeviceChanged is not
        /// called from here.
        /// </summary>
        internal void NotifyAdded(int id) => Notify(l => l.OnInputDeviceAdded(id));

        internal void NotifyRemoved(int id) => Notify(l => l.OnInputDeviceRemoved(id));

        void Notify(Action<IInputDeviceListener> call)
        {
            IInputDeviceListener[] all;
            lock (listeners)
                all = listeners.ToArray();
            var looper = Android.OS.Looper.MainLooper;
            foreach (var l in all)
            {
                if (looper != null)
                    looper.Post(() => call(l));
                else
                    call(l);
            }
        }
    }
}

namespace Android.OS
{
    public class Handler : Java.Lang.Object
    {
        readonly Looper looper;

        public Handler(Looper looper)
        {
            this.looper = looper;
        }

        public bool Post(Action action)
        {
            looper.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            looper.PostDelayed(action, TimeSpan.FromMilliseconds(delayMillis));
            return true;
        }
    }
}
