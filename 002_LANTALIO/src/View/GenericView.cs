/*
 * Hosts a single list, scroll view or stack layout inside a vertical StackLayout that fills the
 * page, under a fixed title. All three public constructors chain into the private one, which
 * stores the title, sets up the toolbar, wraps the view and calls Render. Only the list
 * constructor then calls Build to register the list's rows with GameControllerArray. UpdateView
 * swaps the hosted list at run time, registers it the same way and rebuilds the toolbar without
 * repeated entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Xamarin.Forms;

namespace LANTALIO.View
{
    /// <summary>
    /// A titled page that shows one given view: a DataListView, a ScrollView or a StackLayout.
    /// The third argument is HLMPage's showAd.
    /// </summary>
    public class GenericView : HLMPage
    {
        private string PageTitle { get; set; }
        private StackLayout Container { get; set; }
        private DataListView ListView { get; set; }

        public Action OnAppearingAction { get; set; }

        public Action OnDisapearingAction { get; set; }

        /// <summary>
        /// The private constructor, including its Render call, runs before this body, so ListView
        /// is still null during Render and Build only runs once ListView is assigned.
        /// </summary>
        public GenericView(string title, DataListView listView, bool showAd = true) : this(title, (Xamarin.Forms.View)listView, showAd)
        {
            ListView = listView;
            Build();
        }

        public GenericView(string title, ScrollView scrollView, bool showAd = true) : this(title, (Xamarin.Forms.View)scrollView, showAd)
        {
            // Only the scroll view is handed to the controller; no list is stored, so Build does
            // nothing for a page made this way.
            GameControllerArray.ScrollView = scrollView;
        }

        public GenericView(string title, StackLayout layout, bool showAd) : this(title, (Xamarin.Forms.View)layout, showAd)
        {
        }

        private GenericView(string title, Xamarin.Forms.View view, bool showAd) : base(showAd)
        {
            PageTitle = title;
            // PageTitle is stored before the toolbar and Render run, so SetText can read it from
            // the first call on.
            InitToolbar();

            Container = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Forcing FillAndExpand makes the wrapped view fill the expanding container instead of
            // keeping its own requested height.
            view.VerticalOptions = LayoutOptions.FillAndExpand;
            Container.Children.Add(view);
            Content = Container;

            Render();
        }

        /// <summary>
        /// Lets the game controller walk the rows of the shown list. Safe to call again after the
        /// list changed.
        /// </summary>
        public void Build()
        {
            if (ListView != null)
            {
                GameControllerArray.ScrollView = ListView.ScrollView;
                GameControllerArray.AddListview(ListView, true);
            }
        }

        /// <summary>
        /// Shows another list in place of the current one. A toolbar item added again under the
        /// same name replaces the earlier one.
        /// </summary>
        public void UpdateView(DataListView listView)
        {
            ListView = listView;
            listView.VerticalOptions = LayoutOptions.FillAndExpand;
            Container.Children.Clear();
            Container.Children.Add(listView);
            Build();

            // Keeps an item only when no later item shares its Text, so the last copy wins and
            // order is kept: [A, B, A'] becomes [B, A'].
            Toolbar = Toolbar.Where((item, i) => !Toolbar.Skip(i + 1).Any(x => x.Text == item.Text)).ToList();
            ToolbarNotificationButtons = ToolbarNotificationButtons.Where((b, i) => !ToolbarNotificationButtons.Skip(i + 1).Any(x => x.Text == b.Text)).ToList();
            // ToolbarItems is cleared and refilled from the filtered Toolbar; the filtered
            // notification buttons are not added back here.
            ToolbarItems.Clear();
            foreach (var item in Toolbar)
            {
                ToolbarItems.Add(item);
            }
        }

        public void SetGameController(GameControllerArray gameControllerArray)
        {
            GameControllerArray = gameControllerArray;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The null-conditional call skips an unset action, and it runs after the base class
            // has handled the event.
            OnAppearingAction?.Invoke();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            OnDisapearingAction?.Invoke();
        }

        public override void SetText()
        {
            Title = PageTitle;
            Controller.SetTitle(Title);
        }

        public override void SetColors()
        {
            Container.BackgroundColor = Theme.ContentColor;
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
        }

        public override void SetToolbar()
        {
        }
    }
}
