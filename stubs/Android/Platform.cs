// Stand-in for Xamarin.Forms.Platform.Android: the activity that loads the Forms application, the
// renderers (each Forms element on screen gets one, with a native Android view that platform
// effects attach to), and the platform that lays the current page out at the phone's screen size.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        bool started;
        bool paused;

        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Looper.MainLooper == null)
                Looper.PrepareMainLooper();
        }

        /// <summary>The application starts when the activity first starts.</summary>
        protected override void OnStart()
        {
            base.OnStart();
            if (!started && Platform.Application != null)
            {
                started = true;
                Platform.Application.SendStart();
            }
        }

        /// <summary>The application sleeps while the activity is paused, and resumes with it.</summary>
        protected override void OnPause()
        {
            base.OnPause();
            paused = true;
            Platform.Application?.SendSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (paused)
            {
                paused = false;
                Platform.Application?.SendResume();
            }
        }

        /// <summary>Makes the application the current one and shows its MainPage (and each one set later).</summary>
        protected void LoadApplication(Application application)
        {
            if (application == null)
                throw new ArgumentNullException(nameof(application));
            Xamarin.Forms.Application.SetCurrentApplication(application);
            Platform.Load(this, application);
        }

        /// <summary>The back button goes to the page shown; if it does not handle it, the activity closes.</summary>
        public override void OnBackPressed()
        {
            var page = Xamarin.Forms.Application.Current?.MainPage;
            if (page == null || !page.SendBackButtonPressed())
                base.OnBackPressed();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }

        /// <summary>The native view that holds the element (the container).</summary>
        global::Android.Views.View View { get; }

        /// <summary>The native widget inside it, if the renderer has one.</summary>
        global::Android.Views.View NativeControl { get; }

        void SetElement(VisualElement element);
    }

    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, global::Android.Views.View>
    {
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer, IEffectControlProvider
        where TElement : VisualElement
    {
        readonly List<PlatformEffect> effects = new List<PlatformEffect>();

        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        global::Android.Views.View IVisualElementRenderer.View => this;

        global::Android.Views.View IVisualElementRenderer.NativeControl => ControlView;

        internal virtual global::Android.Views.View ControlView => null;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null)
            {
                old.PropertyChanged -= ElementPropertyChanged;
                old.EffectControlProvider = null;
            }
            Element = element;
            if (element != null)
            {
                Platform.SetRenderer(element, this);
                element.PropertyChanged += ElementPropertyChanged;
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
            if (element != null)
                element.EffectControlProvider = this;
        }

        void ElementPropertyChanged(object sender, PropertyChangedEventArgs e) => OnElementPropertyChanged(sender, e);

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect)
            {
                platformEffect.SetContainer(this);
                platformEffect.SetControl(ControlView);
                effects.Add(platformEffect);
            }
        }

        /// <summary>A native widget set later is handed to the effects already attached.</summary>
        internal void UpdateEffectControls()
        {
            foreach (var effect in effects)
                effect.SetControl(ControlView);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.PropertyChanged -= ElementPropertyChanged;
                Element.EffectControlProvider = null;
            }
            base.Dispose(disposing);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View
        where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        [Obsolete("This constructor is obsolete as of version 2.5. Please use ViewRenderer(Context) instead.")]
        protected ViewRenderer() : base(Forms.ActivityContext)
        {
        }

        public TNativeView Control { get; private set; }

        internal override global::Android.Views.View ControlView => Control;

        protected bool AutoPackage { get; set; } = true;

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
                RemoveView(Control);
            Control = control;
            if (control != null)
                AddView(control);
            UpdateEffectControls();
        }
    }

    public class ViewRenderer : ViewRenderer<View, global::Android.Views.View>
    {
        public ViewRenderer(Context context) : base(context)
        {
        }
    }

    /// <summary>The renderer of the elements with no renderer of their own: a plain container.</summary>
    public class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
        public DefaultRenderer(Context context) : base(context)
        {
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, global::Android.Widget.EditText>
    {
        public EntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
                SetNativeControl(new global::Android.Widget.EditText(Context));
        }
    }

    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
    {
        public ListViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
                SetNativeControl(new global::Android.Widget.ListView(Context));
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            if (self.IsDefault)
                return new global::Android.Graphics.Color(0, 0, 0, 255);
            return new global::Android.Graphics.Color((byte)(self.R * 255), (byte)(self.G * 255), (byte)(self.B * 255), (byte)(self.A * 255));
        }

        public static Color ToColor(this global::Android.Graphics.Color color) => Color.FromRgba(color.R, color.G, color.B, color.A);
    }

    public static class ResourceManager
    {
        /// <summary>The drawable resource NAME (".png" may be given), or null when the app has none.</summary>
        public static global::Android.Graphics.Drawables.Drawable GetDrawable(global::Android.Content.Res.Resources resource, string name)
        {
            if (name == null)
                return null;
            var file = global::Android.Content.Res.Resources.Find(System.IO.Path.GetFileNameWithoutExtension(name), "drawable");
            return file == null ? null : new global::Android.Graphics.Drawables.BitmapDrawable(file);
        }
    }

    /// <summary>
    /// The platform: gives each element on the screen its renderer (the one registered for its type
    /// with ExportRenderer, else a built-in one), and lays the page and the popups over it out at the
    /// phone's screen size. The activity's LoadApplication starts it; <see cref="Update"/> brings the
    /// screen up to date with the Forms elements (the host calls it after the main thread ran).
    /// </summary>
    public static class Platform
    {
        public static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        public static Context Context { get; private set; }

        public static Application Application { get; private set; }

        /// <summary>The screen in device-independent units (the phone's pixels / density).</summary>
        public static Size ScreenSize => Device.Info?.ScaledScreenSize ?? new Size(360, 640);

        /// <summary>Rows of a list view that get cells (as many as a long scroll shows).</summary>
        public static int MaxListRows { get; set; } = 500;

        public static IVisualElementRenderer GetRenderer(VisualElement element) => (IVisualElementRenderer)element.GetValue(RendererProperty);

        public static void SetRenderer(VisualElement element, IVisualElementRenderer value) => element.SetValue(RendererProperty, value);

        internal static void Load(Context context, Application application)
        {
            Context = context;
            if (Application != null)
                Application.PropertyChanged -= ApplicationPropertyChanged;
            Application = application;
            application.PropertyChanged += ApplicationPropertyChanged;
            Update();
        }

        static void ApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MainPage")
                Device.BeginInvokeOnMainThread(Update);
        }

        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, Context context)
        {
            var type = Registrar.Registered.GetHandlerTypeForObject(element);
            IVisualElementRenderer renderer = null;
            if (type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type))
            {
                var withContext = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Context) }, null);
                if (withContext != null)
                    renderer = (IVisualElementRenderer)withContext.Invoke(new object[] { context });
                else
                    renderer = (IVisualElementRenderer)Activator.CreateInstance(type, true);
            }
            else if (element is Entry)
                renderer = new EntryRenderer(context);
            else if (element is ListView)
                renderer = new ListViewRenderer(context);
            else
                renderer = new DefaultRenderer(context);
            renderer.SetElement(element);
            return renderer;
        }

        /// <summary>The pages on the screen, bottom first: the page shown, then the popups over it.</summary>
        public static IReadOnlyList<Page> ScreenPages()
        {
            var pages = new List<Page>();
            var main = (Application ?? Application.Current)?.MainPage;
            if (main != null)
                pages.Add(main);
            pages.AddRange(PopupNavigation.Instance.PopupStack);
            return pages;
        }

        static List<Page> shownPages = new List<Page>();

        /// <summary>
        /// Lays out what is on the screen, gives every visible element its renderer, and tells the
        /// pages that came on the screen or went off it since the last time (Appearing, Disappearing).
        /// </summary>
        public static void Update()
        {
            var bounds = new Rectangle(Point.Zero, ScreenSize);
            foreach (var page in ScreenPages())
            {
                if (page.Bounds != bounds)
                    page.Layout(bounds);
                Render(page, bounds);
            }
            var main = (Application ?? Application.Current)?.MainPage;
            var now = new List<Page>();
            if (main != null)
                ShownPages(main, now);
            var gone = shownPages.Where(p => !now.Contains(p)).Reverse().ToList();
            var come = now.Where(p => !shownPages.Contains(p)).ToList();
            shownPages = now;
            foreach (var page in gone)
                page.SendDisappearing();
            foreach (var page in come)
                page.SendAppearing();
        }

        static void ShownPages(Element element, List<Page> pages)
        {
            if (element is Page page)
            {
                if (!page.IsVisible)
                    return;
                pages.Add(page);
                if (page is NavigationPage || page is MasterDetailPage || page is FlyoutPage || page is TabbedPage)
                {
                    foreach (var child in VisibleChildren(page))
                        ShownPages(child, pages);
                }
            }
        }

        /// <summary>The picker whose choice dialog is open (Android opens it when the app focuses a
        /// picker, even a hidden one), or null.</summary>
        public static Picker OpenPicker { get; private set; }

        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Picker, object> hookedPickers = new System.Runtime.CompilerServices.ConditionalWeakTable<Picker, object>();

        static void HookPicker(Picker picker)
        {
            if (hookedPickers.TryGetValue(picker, out _))
                return;
            hookedPickers.Add(picker, null);
            picker.FocusChangeRequested += (sender, args) =>
            {
                args.Result = true;
                if (args.Focus)
                {
                    OpenPicker = picker;
                    ((IVisualElementController)picker).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                }
                else
                    ClosePicker(picker);
            };
        }

        /// <summary>Closes the choice dialog of picker (choosing index, unless it is -1); the picker
        /// loses the focus, as on Android.</summary>
        public static void ClosePicker(Picker picker, int index = -1)
        {
            if (index >= 0)
                picker.SelectedIndex = index;
            if (OpenPicker == picker)
                OpenPicker = null;
            ((IVisualElementController)picker).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        static void Render(Element element, Rectangle screen)
        {
            if (element is Picker picker)
                HookPicker(picker);
            if (element is VisualElement visual)
            {
                if (!visual.IsVisible)
                    return;
                if (GetRenderer(visual) == null)
                    CreateRendererWithContext(visual, Context ?? Forms.ActivityContext);
                if (visual is Page page && page.Parent is Page && (page.Width <= 0 || page.Height <= 0))
                    page.Layout(screen);
            }
            foreach (var child in VisibleChildren(element))
                Render(child, screen);
        }

        /// <summary>
        /// The children of element that are on the screen, in order: the current page of a
        /// navigation, tabbed or master-detail page (the master too while presented), the contents
        /// of layouts, and the cells of a list view's rows with its header and footer.
        /// </summary>
        public static IEnumerable<Element> VisibleChildren(Element element)
        {
            switch (element)
            {
                case NavigationPage nav:
                    if (nav.CurrentPage != null)
                        yield return nav.CurrentPage;
                    yield break;
                case MasterDetailPage md:
                    if (md.Detail != null)
                        yield return md.Detail;
                    if (md.IsPresented && md.Master != null)
                        yield return md.Master;
                    yield break;
                case FlyoutPage fp:
                    if (fp.Detail != null)
                        yield return fp.Detail;
                    if (fp.IsPresented && fp.Flyout != null)
                        yield return fp.Flyout;
                    yield break;
                case TabbedPage tabs:
                    if (tabs.CurrentPage != null)
                        yield return tabs.CurrentPage;
                    yield break;
                case ListView list:
                    if (list.HeaderElement != null)
                        yield return list.HeaderElement;
                    foreach (var cell in Rows(list))
                        yield return cell;
                    if (list.FooterElement != null)
                        yield return list.FooterElement;
                    yield break;
                case ViewCell viewCell:
                    if (viewCell.View != null)
                        yield return viewCell.View;
                    yield break;
                case Cell _:
                    yield break;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                yield return child;
        }

        /// <summary>A row of a list view: its cell and where it is (group -1 when not grouped).</summary>
        public sealed class Row
        {
            public ListView ListView { get; internal set; }
            public int Group { get; internal set; } = -1;
            public int Index { get; internal set; }
            public Cell Cell { get; internal set; }
            public bool IsGroupHeader { get; internal set; }
        }

        static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("PlatformRow", typeof(Row), typeof(Platform), null);

        /// <summary>Where the cell is in its list view, or null if it is no row.</summary>
        public static Row GetRow(Cell cell) => (Row)cell.GetValue(RowProperty);

        sealed class RowCache
        {
            public List<Cell> Cells;
            public bool Dirty = true;
        }

        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<ListView, RowCache> rowCaches = new System.Runtime.CompilerServices.ConditionalWeakTable<ListView, RowCache>();

        static RowCache Watch(ListView list)
        {
            var cache = new RowCache();
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (items is System.Collections.Specialized.INotifyCollectionChanged changes)
                changes.CollectionChanged += (s, e) => cache.Dirty = true;
            items.GroupedCollectionChanged += (s, e) => cache.Dirty = true;
            list.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == ListView.ItemsSourceProperty.PropertyName || e.PropertyName == ListView.ItemTemplateProperty.PropertyName
                    || e.PropertyName == ListView.IsGroupingEnabledProperty.PropertyName || e.PropertyName == ListView.GroupHeaderTemplateProperty.PropertyName)
                    cache.Dirty = true;
            };
            return cache;
        }

        /// <summary>The cells of the list view's rows (with group headers), made as the list shows
        /// them and kept until its items change.</summary>
        public static IEnumerable<Cell> Rows(ListView list)
        {
            var cache = rowCaches.GetValue(list, Watch);
            if (!cache.Dirty && cache.Cells != null)
                return cache.Cells;
            cache.Dirty = false;
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            int shown = 0;
            var cells = new List<Cell>();
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < items.Count && shown < MaxListRows; g++)
                {
                    var group = items.GetGroup(g);
                    var header = group.HeaderContent;
                    if (header != null)
                    {
                        header.SetValue(RowProperty, new Row { ListView = list, Group = g, Index = -1, Cell = header, IsGroupHeader = true });
                        cells.Add(header);
                    }
                    for (int i = 0; i < group.Count && shown < MaxListRows; i++, shown++)
                    {
                        var cell = group[i];
                        cell.SetValue(RowProperty, new Row { ListView = list, Group = g, Index = i, Cell = cell });
                        cells.Add(cell);
                    }
                }
            }
            else
            {
                for (int i = 0; i < items.Count && shown < MaxListRows; i++, shown++)
                {
                    var cell = items[i];
                    cell.SetValue(RowProperty, new Row { ListView = list, Index = i, Cell = cell });
                    cells.Add(cell);
                }
            }
            foreach (var cell in cells)
            {
                if (cell is ViewCell vc && vc.View != null && vc.View.Width <= 0)
                {
                    double width = list.Width > 0 ? list.Width : ScreenSize.Width;
                    double height = list.RowHeight > 0 && !list.HasUnevenRows ? list.RowHeight : vc.View.Measure(width, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request.Height;
                    vc.View.Layout(new Rectangle(0, 0, width, Math.Max(height, 1)));
                }
            }
            cache.Cells = cells;
            return cells;
        }

        /// <summary>A tap on a list view row, as the list view reports it.</summary>
        public static void TapRow(Cell cell)
        {
            var row = GetRow(cell);
            if (row == null || row.IsGroupHeader)
                return;
            if (row.Group >= 0)
                row.ListView.NotifyRowTapped(row.Group, row.Index, cell);
            else
                row.ListView.NotifyRowTapped(row.Index, cell);
        }
    }
}
