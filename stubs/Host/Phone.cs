// Stand-in for the phone (the host's command handling): starts the app as Android does, runs the
// main thread until it is idle after each command, and reads the screen from the Xamarin.Forms
// element tree. Tests use this class the way the console host does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using XPlatform = Xamarin.Forms.Platform.Android.Platform;

namespace PhoneHost
{
    /// <summary>One thing shown on the screen.</summary>
    public sealed class ScreenItem
    {
        /// <summary>page, popup, text, button, image, entry, editor, search, switch, checkbox, slider, picker, row, group, toolbar</summary>
        public string Kind { get; internal set; }

        public string Text { get; internal set; }

        /// <summary>For entries and editors: the placeholder; for pickers: the title.</summary>
        public string Hint { get; internal set; }

        public Element Element { get; internal set; }

        /// <summary>0 for the page; 1, 2... for the popups over it.</summary>
        public int Layer { get; internal set; }

        /// <summary>Under an open side menu: a finger reaches the menu instead.</summary>
        public bool Covered { get; internal set; }

        /// <summary>Inside a list row: the row's line shows it.</summary>
        public bool InRow { get; internal set; }

        public override string ToString()
        {
            switch (Kind)
            {
                case "page":
                case "popup":
                    return Kind + ": " + Text;
                case "entry":
                case "editor":
                case "search":
                    return Kind + ": [" + (Hint ?? "") + "] \"" + (Text ?? "") + "\"";
                case "picker":
                    return Kind + ": [" + (Hint ?? "") + "] " + (Text ?? "");
                default:
                    return Kind + ": " + Text;
            }
        }
    }

    public sealed class Phone
    {
        readonly List<string> errors = new List<string>();
        InputDevice gamepad;

        Phone()
        {
        }

        public LANTALIO.Droid.MainApplication Application { get; private set; }

        public LANTALIO.Droid.MainActivity Activity { get; private set; }

        public Looper MainThread { get; private set; }

        /// <summary>The longest the phone waits for the main thread to become idle after a command.</summary>
        public TimeSpan IdleLimit { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Starts the app as Android does: creates the application and the activity on this thread
        /// (which becomes the main thread), calls their OnCreate, shows the page and runs until idle.
        /// </summary>
        public static Phone Start()
        {
            // The app's personal folder exists on a phone.
            Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.Create));
            var phone = new Phone();
            phone.MainThread = Looper.PrepareMainLooper();
            // A phone that starts the app again shows none of the last run's popups.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAllAsync(false);
            // Nor its gamepad (the app learns of one plugged in when it starts).
            InputDevice.Reset();
            LANTALIO.Control.Controller.ControllerConnected = false;
            phone.MainThread.UncaughtException += e => phone.errors.Add(Describe(e));
            // The application is built here with a zero handle and no Java peer, whereas on
            // Android the runtime creates it with a real JNI handle before it calls OnCreate.
            phone.Application = new LANTALIO.Droid.MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            phone.Application.OnCreate();
            phone.Activity = new LANTALIO.Droid.MainActivity();
            phone.Guard(() =>
            {
                phone.Activity.PerformCreate(null);
                phone.Activity.PerformStart();
                phone.Activity.PerformResume();
            });
            phone.Settle();
            return phone;
        }

        static string Describe(Exception e)
        {
            while (e is System.Reflection.TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            if (System.Environment.GetEnvironmentVariable("PHONE_TRACE") == "1")
                Console.Error.WriteLine(e);
            var frame = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            return e.GetType().Name + ": " + e.Message + (frame != null ? " (" + frame + ")" : "");
        }

        void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                errors.Add(Describe(e));
            }
        }

        /// <summary>Runs the main thread until it is idle, keeping the screen up to date.</summary>
        public void Settle()
        {
            for (int i = 0; i < 10; i++)
            {
                MainThread.RunUntilIdle(IdleLimit, TimeSpan.FromMilliseconds(60));
                Guard(XPlatform.Update);
                if (!MainThread.RunPending())
                    break;
            }
        }

        /// <summary>The exceptions the app threw since the last call (an app on a phone would have crashed).</summary>
        public IReadOnlyList<string> TakeErrors()
        {
            var all = errors.ToList();
            errors.Clear();
            return all;
        }

        /// <summary>Runs one host command line and returns what the host prints for it.</summary>
        public string Run(string line)
        {
            line = (line ?? "").Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                return "";
            int space = line.IndexOf(' ');
            string command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
            string result;
            try
            {
                switch (command)
                {
                    case "screen":
                        result = Screen();
                        break;
                    case "tap":
                        result = Touch(argument, false);
                        break;
                    case "hold":
                        result = Touch(argument, true);
                        break;
                    case "type":
                        result = Type(argument);
                        break;
                    case "gamepad":
                        result = PlugGamepad();
                        break;
                    case "key":
                        result = Key(argument);
                        break;
                    case "back":
                        result = Back();
                        break;
                    case "pick":
                        result = Pick(argument);
                        break;
                    case "wait":
                        result = Wait(argument);
                        break;
                    default:
                        result = "unknown command: " + command + " (screen, tap, hold, type, gamepad, key, back, pick, wait, quit)";
                        break;
                }
            }
            catch (Exception e)
            {
                errors.Add(Describe(e));
                result = "";
            }
            if (command != "screen")
                Settle();
            var output = new StringBuilder(result);
            foreach (var error in TakeErrors())
            {
                if (output.Length > 0 && output[output.Length - 1] != '\n')
                    output.Append('\n');
                output.Append("error: ").Append(error);
            }
            return output.ToString();
        }

        // ---------------------------------------------------------------- the screen

        /// <summary>What is on the screen now, in order: the page (and the ones it shows), then the
        /// popups over it, each marked.</summary>
        public IReadOnlyList<ScreenItem> ReadScreen()
        {
            var items = new List<ScreenItem>();
            var pages = XPlatform.ScreenPages();
            for (int layer = 0; layer < pages.Count; layer++)
            {
                var page = pages[layer];
                if (layer > 0)
                    items.Add(new ScreenItem { Kind = "popup", Text = page.GetType().Name, Element = page, Layer = layer });
                Walk(page, items, layer, false);
            }
            var open = XPlatform.OpenPicker;
            if (open != null)
            {
                // The choice dialog of a picker the app focused.
                items.Add(new ScreenItem { Kind = "popup", Text = "picker \"" + (open.Title ?? "") + "\"", Element = open, Layer = pages.Count });
                items.Add(new ScreenItem { Kind = "picker", Text = "", Hint = open.Title, Element = open, Layer = pages.Count });
                foreach (var choice in open.Items)
                    items.Add(new ScreenItem { Kind = "choice", Text = choice, Element = open, Layer = pages.Count });
            }
            return items;
        }

        public string Screen()
        {
            var lines = new List<string>();
            foreach (var item in ReadScreen())
            {
                if (item.InRow)
                    continue;
                lines.Add((item.Layer > 0 && item.Kind != "popup" ? "  " : "") + item);
            }
            if (PickerRequests().Count > 0)
                lines.Add("picker: open (pick FILE, or back)");
            foreach (var toast in Android.Widget.Toast.TakeShown())
                lines.Add("toast: " + toast);
            return string.Join("\n", lines);
        }

        static bool IsContainerPage(Page page) => page is NavigationPage || page is MasterDetailPage || page is FlyoutPage || page is TabbedPage;

        void Walk(Element element, List<ScreenItem> items, int layer, bool inRow)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Page page when !IsContainerPage(page) && !(page is PopupPage):
                    items.Add(new ScreenItem { Kind = "page", Text = page.GetType().Name + " \"" + (page.Title ?? "") + "\"", Element = page, Layer = layer });
                    break;
                case Label label:
                    {
                        var text = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
                        if (!string.IsNullOrWhiteSpace(text))
                            items.Add(new ScreenItem { Kind = "text", Text = text, Element = label, Layer = layer, InRow = inRow });
                        break;
                    }
                case Button button:
                    items.Add(new ScreenItem { Kind = "button", Text = button.Text ?? "", Element = button, Layer = layer, InRow = inRow });
                    break;
                case ImageButton imageButton:
                    items.Add(new ScreenItem { Kind = "button", Text = imageButton.AutomationId ?? "(image)", Element = imageButton, Layer = layer, InRow = inRow });
                    break;
                case SearchBar search:
                    items.Add(new ScreenItem { Kind = "search", Text = search.Text, Hint = search.Placeholder, Element = search, Layer = layer, InRow = inRow });
                    break;
                case Entry entry:
                    items.Add(new ScreenItem { Kind = "entry", Text = entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('•', entry.Text.Length) : entry.Text, Hint = entry.Placeholder, Element = entry, Layer = layer, InRow = inRow });
                    break;
                case Editor editor:
                    items.Add(new ScreenItem { Kind = "editor", Text = editor.Text, Hint = editor.Placeholder, Element = editor, Layer = layer, InRow = inRow });
                    break;
                case Switch sw:
                    items.Add(new ScreenItem { Kind = "switch", Text = sw.IsToggled ? "on" : "off", Element = sw, Layer = layer, InRow = inRow });
                    break;
                case CheckBox box:
                    items.Add(new ScreenItem { Kind = "checkbox", Text = box.IsChecked ? "on" : "off", Element = box, Layer = layer, InRow = inRow });
                    break;
                case Slider slider:
                    items.Add(new ScreenItem { Kind = "slider", Text = slider.Value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + " (" + slider.Minimum.ToString(System.Globalization.CultureInfo.InvariantCulture) + ".." + slider.Maximum.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")", Element = slider, Layer = layer, InRow = inRow });
                    break;
                case Picker picker:
                    items.Add(new ScreenItem { Kind = "picker", Text = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "", Hint = picker.Title, Element = picker, Layer = layer, InRow = inRow });
                    break;
                case Image image when LoneTapTarget(image):
                    // A picture a finger can tap that shows no text (a logo or face to pick).
                    items.Add(new ScreenItem { Kind = "image", Text = image.Source is FileImageSource file ? Path.GetFileName(file.File) : "", Element = image, Layer = layer, InRow = inRow });
                    break;
                case Cell cell when XPlatform.GetRow(cell) != null:
                    {
                        var row = new ScreenItem { Kind = "row", Element = cell, Layer = layer, InRow = inRow };
                        items.Add(row);
                        int start = items.Count;
                        if (cell is TextCell textCell)
                            row.Text = string.Join(" | ", new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrWhiteSpace(t)));
                        foreach (var child in XPlatform.VisibleChildren(cell))
                            Walk(child, items, layer, true);
                        if (row.Text == null)
                            row.Text = string.Join(" | ", items.Skip(start).Where(i => i.Kind == "text" || i.Kind == "button").Select(i => i.Text));
                        if (XPlatform.GetRow(cell).IsGroupHeader)
                            row.Kind = "group";
                        return;
                    }
            }
            if (element is MasterDetailPage md && md.Master != null)
                items.Add(new ScreenItem { Kind = "toolbar", Text = md.IsPresented ? "close menu" : "menu", Element = md, Layer = layer, InRow = inRow });
            if (element is MasterDetailPage open && open.IsPresented && open.Master != null)
            {
                int start = items.Count;
                if (open.Detail != null)
                    Walk(open.Detail, items, layer, inRow);
                for (int i = start; i < items.Count; i++)
                    items[i].Covered = true;
                Walk(open.Master, items, layer, inRow);
                return;
            }
            if (element is Page shown)
            {
                foreach (var tool in shown.ToolbarItems)
                    items.Add(new ScreenItem { Kind = "toolbar", Text = tool.Text, Element = tool, Layer = layer, InRow = inRow });
            }
            foreach (var child in XPlatform.VisibleChildren(element))
                Walk(child, items, layer, inRow);
        }

        /// <summary>An image inside the nearest element taking taps, which holds no visible text.</summary>
        static bool LoneTapTarget(Image image)
        {
            for (Element element = image; element != null && !(element is Page) && !(element is Cell); element = element.Parent)
            {
                if (element is Xamarin.Forms.View view && (view.GestureRecognizers.OfType<TapGestureRecognizer>().Any() || view.Effects.Count > 0))
                    return !ShowsText(view);
            }
            return false;
        }

        static bool ShowsText(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return false;
            if (element is Button || (element is Label label && !string.IsNullOrWhiteSpace(label.Text)))
                return true;
            return XPlatform.VisibleChildren(element).Any(ShowsText);
        }

        /// <summary>The items a finger can reach that show text: those of the top layer (a popup covers
        /// the page), matched exactly, else ignoring case, else as a part of their text.</summary>
        List<ScreenItem> Find(string text, Func<ScreenItem, bool> kinds, Func<ScreenItem, IEnumerable<string>> texts)
        {
            var screen = ReadScreen();
            // A popup that lets touches through (InputTransparent) leaves the layer below reachable.
            int top = screen.Count == 0 ? 0 : screen.Where(i => !(i.Kind == "popup" && i.Element is VisualElement v && v.InputTransparent)).Select(i => i.Layer).DefaultIfEmpty(0).Max();
            var reachable = screen.Where(i => i.Layer == top && !i.Covered && kinds(i)).ToList();
            var found = reachable.Where(i => texts(i).Any(t => t == text)).ToList();
            if (found.Count == 0)
                found = reachable.Where(i => texts(i).Any(t => string.Equals(t, text, StringComparison.OrdinalIgnoreCase))).ToList();
            if (found.Count == 0)
                found = reachable.Where(i => texts(i).Any(t => t != null && t.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
            return found;
        }

        static (string text, int index) SplitIndex(string argument)
        {
            var parts = argument.Split(' ');
            if (parts.Length > 1 && parts[parts.Length - 1].StartsWith("#") && int.TryParse(parts[parts.Length - 1].Substring(1), out int n) && n >= 1)
                return (string.Join(" ", parts.Take(parts.Length - 1)), n);
            return (argument, 1);
        }

        // ---------------------------------------------------------------- touch

        string Touch(string argument, bool hold)
        {
            var (text, index) = SplitIndex(argument);
            if (text.Length == 0)
                return "usage: " + (hold ? "hold" : "tap") + " TEXT [#N]";
            var found = Find(text, i => i.Kind != "page" && i.Kind != "popup" && i.Kind != "group", i => new[] { i.Kind == "image" ? null : i.Text, i.Hint, i.Kind == "switch" || i.Kind == "checkbox" || i.Kind == "image" ? i.Kind : null });
            if (found.Count < index)
                return "not on the screen: " + text + (index > 1 ? " #" + index : "") + (found.Count > 0 ? " (" + found.Count + " found)" : "");
            var item = found[index - 1];
            var what = hold ? LongPress(item) : Tap(item);
            return (hold ? "held " : "tapped ") + item.Kind + " \"" + item.Text + "\"" + (what == null ? " (nothing happened)" : ": " + what);
        }

        /// <summary>
        /// Unlike a finger on Android, which sends down and up touch events to whatever view lies
        /// under its position, this picks the item by its text and handles each element from it up
        /// to the page in code. Button events go straight to the controller, and switches and check
        /// boxes are flipped by setting their values.
        /// </summary>
        string Tap(ScreenItem item)
        {
            if (item.Element is MasterDetailPage md)
            {
                // The navigation bar's drawer button.
                md.IsPresented = !md.IsPresented;
                return md.IsPresented ? "menu opened" : "menu closed";
            }
            if (item.Element is ToolbarItem tool)
            {
                ((IMenuItemController)tool).Activate();
                return "toolbar item";
            }
            if (item.Kind == "choice")
            {
                XPlatform.ClosePicker((Picker)item.Element, ((Picker)item.Element).Items.IndexOf(item.Text));
                return "chose";
            }
            for (var element = item.Element; element != null; element = element.Parent)
            {
                if (element is Cell cell && XPlatform.GetRow(cell) != null)
                {
                    // A row whose view takes clicks itself (a press effect) takes the touch, as on
                    // Android, and the list's item tap does not run.
                    var rowView = (cell as ViewCell)?.View;
                    var rowRenderer = rowView == null ? null : XPlatform.GetRenderer(rowView);
                    if (rowRenderer != null && rowRenderer.View.HasOnClickListeners && rowRenderer.View.PerformClick())
                        return "click of row";
                    XPlatform.TapRow(cell);
                    return "list row";
                }
                if (element is Page)
                    return null;
                if (!(element is VisualElement visual))
                    continue;
                if (!visual.IsEnabled)
                    return "disabled";
                if (visual.InputTransparent)
                    continue;
                var handled = new List<string>();
                if (visual is Button button)
                {
                    var controller = (IButtonController)button;
                    controller.SendPressed();
                    controller.SendReleased();
                    controller.SendClicked();
                    handled.Add("button");
                }
                else if (visual is ImageButton imageButton)
                {
                    var controller = (IButtonController)imageButton;
                    controller.SendPressed();
                    controller.SendReleased();
                    controller.SendClicked();
                    handled.Add("button");
                }
                else if (visual is Switch sw)
                {
                    sw.IsToggled = !sw.IsToggled;
                    handled.Add("switch " + (sw.IsToggled ? "on" : "off"));
                }
                else if (visual is CheckBox box)
                {
                    box.IsChecked = !box.IsChecked;
                    handled.Add("checkbox " + (box.IsChecked ? "on" : "off"));
                }
                if (visual is Xamarin.Forms.View view)
                {
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(g => g.NumberOfTapsRequired <= 1).ToList())
                    {
                        tap.SendTapped(view);
                        handled.Add("tap gesture");
                    }
                }
                var renderer = XPlatform.GetRenderer(visual);
                if (renderer != null)
                {
                    if (renderer.NativeControl != null && renderer.NativeControl.PerformClick())
                        handled.Add("click");
                    else if (renderer.View.PerformClick())
                        handled.Add("click");
                }
                if (handled.Count > 0)
                    return string.Join(", ", handled) + (element != item.Element ? " of " + element.GetType().Name : "");
                if (visual is InputView)
                    return "focused";
            }
            return null;
        }

        string LongPress(ScreenItem item)
        {
            for (var element = item.Element; element != null; element = element.Parent)
            {
                if (element is Page || element is Cell)
                    return null;
                if (!(element is VisualElement visual))
                    continue;
                if (!visual.IsEnabled)
                    return "disabled";
                if (visual.InputTransparent)
                    continue;
                var renderer = XPlatform.GetRenderer(visual);
                if (renderer == null)
                    continue;
                if (renderer.NativeControl != null && renderer.NativeControl.HasOnLongClickListeners)
                {
                    renderer.NativeControl.PerformLongClick();
                    return "long click" + (element != item.Element ? " of " + element.GetType().Name : "");
                }
                if (renderer.View.HasOnLongClickListeners)
                {
                    renderer.View.PerformLongClick();
                    return "long click" + (element != item.Element ? " of " + element.GetType().Name : "");
                }
            }
            return null;
        }

        /// <summary>
        /// Android's keyboard changes an Entry's text one keystroke at a time and raises
        /// TextChanged for each. Here the whole value replaces the old text in a single change.
        /// </summary>
        string Type(string argument)
        {
            int eq = argument.IndexOf('=');
            if (eq < 0)
                return "usage: type TEXT=VALUE";
            var (text, index) = SplitIndex(argument.Substring(0, eq).Trim());
            var value = argument.Substring(eq + 1);
            var found = Find(text, i => i.Kind == "entry" || i.Kind == "editor" || i.Kind == "search" || i.Kind == "picker", i => new[] { i.Text, i.Hint, i.Kind });
            if (found.Count < index)
                return "no entry on the screen: " + text;
            var item = found[index - 1];
            var field = (VisualElement)item.Element;
            if (!field.IsEnabled || (field is InputView ro && ro.IsReadOnly))
                return "read-only: " + text;
            // The field gets the focus (keyboard or choice dialog), takes the value, and loses the
            // focus again when the user is done.
            SetFocused(field, true);
            string done;
            switch (field)
            {
                case Entry entry:
                    entry.Text = value;
                    done = "typed into entry [" + (entry.Placeholder ?? "") + "]";
                    break;
                case Editor editor:
                    editor.Text = value;
                    done = "typed into editor [" + (editor.Placeholder ?? "") + "]";
                    break;
                case SearchBar search:
                    search.Text = value;
                    done = "typed into search [" + (search.Placeholder ?? "") + "]";
                    break;
                case Picker picker:
                    {
                        int i = picker.Items.IndexOf(value);
                        if (i < 0)
                            i = picker.Items.ToList().FindIndex(s => string.Equals(s, value, StringComparison.OrdinalIgnoreCase));
                        if (i < 0)
                            done = "no such choice: " + value + " (" + string.Join(", ", picker.Items) + ")";
                        else
                        {
                            if (XPlatform.OpenPicker == picker)
                                XPlatform.ClosePicker(picker, i);
                            else
                                picker.SelectedIndex = i;
                            done = "picked " + picker.Items[i];
                        }
                        break;
                    }
                default:
                    done = "not an entry: " + text;
                    break;
            }
            SetFocused(field, false);
            return done;
        }

        static void SetFocused(VisualElement element, bool focused)
        {
            ((IVisualElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);
        }

        // ---------------------------------------------------------------- buttons and keys

        string PlugGamepad()
        {
            if (gamepad != null)
                return "a gamepad is plugged in already";
            gamepad = InputDevice.Connect(InputDevice.CreateGamepad());
            return "gamepad plugged in";
        }

        static readonly Dictionary<string, Keycode> Buttons = new Dictionary<string, Keycode>(StringComparer.OrdinalIgnoreCase)
        {
            ["A"] = Keycode.ButtonA,
            ["B"] = Keycode.ButtonB,
            ["X"] = Keycode.ButtonX,
            ["Y"] = Keycode.ButtonY,
            ["L1"] = Keycode.ButtonL1,
            ["R1"] = Keycode.ButtonR1,
            ["L2"] = Keycode.ButtonL2,
            ["R2"] = Keycode.ButtonR2,
        };

        static readonly Dictionary<string, (float x, float y)> Hat = new Dictionary<string, (float, float)>(StringComparer.OrdinalIgnoreCase)
        {
            ["UP"] = (0, -1),
            ["DOWN"] = (0, 1),
            ["LEFT"] = (-1, 0),
            ["RIGHT"] = (1, 0),
        };

        /// <summary>
        /// Only OnKeyDown is called for a button here, whereas Android follows each key-down with a
        /// key-up event (OnKeyUp), which the app never gets from this stub.
        /// </summary>
        string Key(string name)
        {
            if (gamepad == null)
                return "no gamepad plugged in (use: gamepad)";
            if (Buttons.TryGetValue(name, out var code))
            {
                bool handled = Activity.OnKeyDown(code, new KeyEvent(KeyEventActions.Down, code) { Device = gamepad });
                return "key " + name.ToUpperInvariant() + (handled ? "" : " (not handled)");
            }
            if (Hat.TryGetValue(name, out var hat))
            {
                // The hat is pressed, then released (a second event with the hat centred).
                var press = new MotionEvent(gamepad, InputSourceType.Joystick);
                press.SetAxisValue(Axis.HatX, hat.x);
                press.SetAxisValue(Axis.HatY, hat.y);
                bool handled = Activity.OnGenericMotionEvent(press);
                MainThread.RunUntilIdle(IdleLimit, TimeSpan.FromMilliseconds(60));
                Activity.OnGenericMotionEvent(new MotionEvent(gamepad, InputSourceType.Joystick));
                return "key " + name.ToUpperInvariant() + (handled ? "" : " (not handled)");
            }
            return "unknown key: " + name + " (A, B, X, Y, L1, R1, L2, R2, UP, DOWN, LEFT, RIGHT)";
        }

        /// <summary>
        /// On Android the back button first arrives as a key event (OnKeyDown and OnKeyUp with the
        /// back code), and only then is OnBackPressed called. Here OnBackPressed is called
        /// directly, so code that watches the back key in the key handlers does not see it.
        /// </summary>
        string Back()
        {
            if (XPlatform.OpenPicker != null)
            {
                // Back cancels an open choice dialog.
                XPlatform.ClosePicker(XPlatform.OpenPicker);
                return "back: closed the choice";
            }
            var picker = PickerRequests();
            if (picker.Count > 0)
            {
                // Back in the chooser closes it: the app gets a cancelled result.
                Activity.PerformActivityResult(picker[picker.Count - 1], Result.Canceled, null);
                return "back: closed the picker";
            }
            Activity.OnBackPressed();
            return Activity.IsFinishing ? "back: the app closed" : "back";
        }

        string Pick(string file)
        {
            if (file.Length == 0)
                return "usage: pick FILE";
            var path = Path.GetFullPath(file);
            if (!File.Exists(path))
                return "no such file: " + file;
            if (Plugin.Media.CrossMedia.IsPicking)
            {
                Plugin.Media.CrossMedia.Answer(path);
                return "picked " + path;
            }
            if (Plugin.FilePicker.CrossFilePicker.IsPicking)
            {
                Plugin.FilePicker.CrossFilePicker.Answer(path);
                return "picked " + path;
            }
            // Only a picker (a chooser or get-content request) is answered with a file.
            var pending = PickerRequests();
            if (pending.Count == 0)
                return "no picker is open";
            var data = new Android.Content.Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(path)));
            Activity.PerformActivityResult(pending[pending.Count - 1], Result.Ok, data);
            return "picked " + path;
        }

        /// <summary>The activity's open requests that are pickers (a chooser or get-content request).</summary>
        List<int> PickerRequests()
        {
            return Activity.PendingRequests.Where(code =>
            {
                var intent = Activity.GetPendingRequest(code);
                var asked = intent?.Target ?? intent;
                return asked != null && (asked.Action == Android.Content.Intent.ActionGetContent || intent.Action == Android.Content.Intent.ActionChooser);
            }).ToList();
        }

        string Wait(string argument)
        {
            if (!double.TryParse(argument, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double seconds) || seconds < 0)
                return "usage: wait SECONDS";
            MainThread.Run(TimeSpan.FromSeconds(seconds));
            return "waited " + argument + " s";
        }
    }
}
