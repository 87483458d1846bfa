/*
 * Keeps a grid of IGameController rows plus an optional secondary row, and moves a cursor over
 * them, marking the current item through GCSelected. X and Y index the current item in the grid
 * and SecondaryX the current item in the secondary row. Left and Right move within the secondary
 * row once one exists and within the current row otherwise, while Up and Down move between rows;
 * all of them wrap at the ends and skip items that are not selectable. After a vertical move the
 * ScrollView or list view is scrolled so the selection is visible. AddListview fills the grid from
 * DataListView rows, either replacing everything with one full list or appending rows from several
 * lists tagged by list index.
 */
using LANTALIO.Renderer;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace LANTALIO.Control
{
    using View = Xamarin.Forms.View;
    public class GameControllerArray
    {
        /// <summary>
        /// Header row used for horizontal moves; null until AddSecondaryRow runs, and once set it
        /// takes over Left and Right entirely.
        /// </summary>
        private List<IGameController> SecondaryGameControllers { get; set; }
        /// <summary>
        /// Outer list holds rows (indexed by Y), inner lists hold the items of a row (indexed by
        /// X); rows may differ in length.
        /// </summary>
        private List<List<IGameController>> GameControllers { get; set; }
        /// <summary>
        /// Cursor column in the current row, kept together with Y by SetActive and the move
        /// methods.
        /// </summary>
        public int X { get; private set; }
        public int Y { get; private set; }
        public int SecondaryX { get; private set; }
        public ScrollView ScrollView { get; set; }
        /// <summary>
        /// Single list that drives the grid in full list mode, or that is scrolled when
        /// ForceListViewScroll is set.
        /// </summary>
        public DataListView ListView { get; set; }
        /// <summary>
        /// List views added in non-full mode; a RowItem's Meta is its index in this list.
        /// </summary>
        public List<DataListView> ListViews { get; set; }
        /// <summary>
        /// Set by AddListview; when true and ListView is set, Select does not scroll the
        /// ScrollView, and vertical moves scroll ListView instead.
        /// </summary>
        private bool FullListView { get; set; }
        private bool ForceListViewScroll { get; set; }

        public GameControllerArray()
        {
            GameControllers = new List<List<IGameController>>();
            X = 0;
            Y = 0;
        }

        public void AddRow(List<IGameController> list)
        {
            GameControllers.Add(list);
        }

        /// <summary>
        /// Replaces rather than appends: only one secondary row exists, and SecondaryX is kept, so
        /// SecondaryGet returns null if it lies past the new row's end.
        /// </summary>
        public void AddSecondaryRow(List<IGameController> list)
        {
            SecondaryGameControllers = list;
        }

        /// <summary>
        /// Inserts the row fromLast places before the end: with 5 rows and fromLast 1 it lands at
        /// index 4, ahead of the last row; fromLast 0 appends, and a value above RowCount makes
        /// Insert throw ArgumentOutOfRangeException.
        /// </summary>
        public void InsertRowFromLast(List<IGameController> list, int fromLast)
        {
            int spot = (RowCount() - fromLast);
            GameControllers.Insert(spot, list);
        }

        public int RowCount()
        {
            return GameControllers.Count;
        }

        public void SetRow(int y, List<IGameController> list)
        {
            GameControllers[y] = list;
        }

        /// <summary>
        /// Deselects every item before the rows are dropped so that none stays marked; the
        /// secondary row and SecondaryX are left as they are.
        /// </summary>
        public void ClearRows()
        {
            ClearActive();
            GameControllers.Clear();
            if (ListViews != null)
            {
                ListViews.Clear();
            }
            X = 0;
            Y = 0;
        }

        public void RemoveRange(int index, int count)
        {
            GameControllers.RemoveRange(index, count);
        }

        /// <summary>
        /// Re-marks the item at the current X, Y; like every Select call it has no effect unless
        /// Controller.ControllerConnected is true.
        /// </summary>
        public void SetActive()
        {
            Select(X, Y, true);
        }

        /// <summary>
        /// Deselects the old secondary item before moving the index; unlike Select this does not
        /// check ControllerConnected.
        /// </summary>
        public void SetSecondaryActive(int x)
        {
            SecondarySelect(SecondaryX, false);
            SecondaryX = x;
            SecondarySelect(SecondaryX, true);
        }

        public void SetActive(int x, int y)
        {
            // The old item is deselected before any clamping, so it is cleared even when the
            // requested position gets adjusted.
            Select(X, Y, false);

            if (GameControllers.Count > 0)
            {
                // Only upper bounds are clamped: with 3 rows y = 5 becomes 2, and with 4 items in
                // that row x = 9 becomes 3; an empty row leaves x as given, and Get then returns
                // null for it.
                if (y >= GameControllers.Count)
                {
                    y = GameControllers.Count - 1;
                }

                if (x >= GameControllers[y].Count && GameControllers[y].Count > 0)
                {
                    x = GameControllers[y].Count - 1;
                }
            }

            X = x;
            Y = y;
            Select(X, Y, true);
        }

        public void ClearActive()
        {
            for (int y = 0; y < GameControllers.Count; y++)
            {
                for (int x = 0; x < GameControllers[y].Count; x++)
                {
                    Select(x, y, false);
                }
            }
        }

        public void ClearSecondaryActive()
        {
            for (int x = 0; x < SecondaryGameControllers.Count; x++)
            {
                SecondarySelect(x, false);
            }
        }

        /// <summary>
        /// Compares by reference and does not stop at the first match, so if the same controller
        /// sits in two cells, the last one scanned ends up selected.
        /// </summary>
        public void SetActive(IGameController gameController)
        {
            for (int y = 0; y < GameControllers.Count; y++)
            {
                for (int x = 0; x < GameControllers[y].Count; x++)
                {
                    if (GameControllers[y][x] == gameController)
                    {
                        SetActive(x, y);
                    }
                }
            }
        }

        private void Select(int x, int y, bool select)
        {
            // Selection is only shown while a controller is connected; otherwise GCSelected is not
            // touched here.
            if (Controller.ControllerConnected)
            {
                IGameController gameController = Get(x, y);

                if (gameController != null)
                {
                    gameController.GCSelected = select;

                    // Scrolls only when selecting, and not in full list mode with ListView set,
                    // where ScrollViewScroll moves ListView instead.
                    if (select && ScrollView != null)
                    {
                        if (ListView == null || !FullListView)
                        {
                            if (gameController is View)
                            {
                                // Exact type check, so subclasses of GenericGameController are
                                // scrolled to whatever their HasView; an item with no view keeps
                                // its new GCSelected but is not scrolled to.
                                if (gameController.GetType() == typeof(GenericGameController))
                                {
                                    if (!((GenericGameController)gameController).HasView)
                                    {
                                        return;
                                    }
                                }
                                ScrollView.ScrollToAsync((View)gameController, ScrollToPosition.MakeVisible, true);
                            }
                        }
                    }
                }
            }
        }

        private void SecondarySelect(int x, bool select)
        {
            IGameController gameController = SecondaryGet(x);

            if (gameController != null)
            {
                gameController.GCSelected = select;

                if (select && ScrollView != null)
                {
                    ScrollView.ScrollToAsync((View)gameController, ScrollToPosition.MakeVisible, true);
                }
            }
        }

        public IGameController Get(int x, int y)
        {
            // An index past the end of the grid or of the row gives null instead of an exception.
            if (y < GameControllers.Count && x < GameControllers[y].Count)
            {
                return GameControllers[y][x];
            }
            return null;
        }

        public IGameController SecondaryGet(int x)
        {
            if (x < SecondaryGameControllers.Count)
            {
                return SecondaryGameControllers[x];
            }
            return null;
        }

        public IGameController SecondaryGet()
        {
            return SecondaryGet(SecondaryX);
        }

        public IGameController Get()
        {
            if (Y < GameControllers.Count && X < GameControllers[Y].Count)
                return GameControllers[Y][X];
            return null;
        }

        public void Right()
        {
            // A secondary row, once set, takes every Left and Right press, even when it is empty,
            // in which case nothing moves.
            if (SecondaryGameControllers != null)
            {
                if (SecondaryGameControllers.Count > 0)
                {
                    // Wraps from the last header back to the first, e.g. with 4 headers SecondaryX
                    // 3 becomes 0.
                    int old = SecondaryX;
                    SecondaryX++;
                    if (SecondaryX >= SecondaryGameControllers.Count)
                        SecondaryX = 0;
                    SecondaryGameControllers[old].GCSelected = false;
                    SecondaryGameControllers[SecondaryX].GCSelected = true;
                    SecondaryScrollViewScroll();
                }
            }
            else if (GameControllers.Count > 0)
            {
                List<IGameController> list = GameControllers[Y];
                // A row with no selectable item ignores the press; a one-item row also stays put,
                // because X wraps back to old.
                if (list.Any(x => x.GCIsSelectable))
                {
                    int old = X;
                    X++;
                    if (X >= list.Count)
                        X = 0;
                    if (X != old)
                    {
                        // Unselectable items are skipped by recursing; a row with no selectable
                        // item is left alone by the check above.
                        if (!list[X].GCIsSelectable)
                        {
                            // In [A, B, C] with B unselectable and X = 0, X moves to 1, the
                            // recursive call moves it to 2 and marks C.
                            list[old].GCSelected = false;
                            Right();
                        }
                        else
                        {
                            list[old].GCSelected = false;
                            list[X].GCSelected = true;
                        }
                    }
                }
            }
        }

        public void Left()
        {
            if (SecondaryGameControllers != null)
            {
                if (SecondaryGameControllers.Count > 0)
                {
                    int old = SecondaryX;
                    SecondaryX--;
                    if (SecondaryX < 0)
                        SecondaryX = Math.Max(0, SecondaryGameControllers.Count - 1);
                    SecondaryGameControllers[old].GCSelected = false;
                    SecondaryGameControllers[SecondaryX].GCSelected = true;
                    SecondaryScrollViewScroll();
                }
            }
            else if (GameControllers.Count > 0)
            {
                List<IGameController> list = GameControllers[Y];
                // Mirror of Right: wraps from 0 to the last item and recurses past unselectable
                // ones, and this check ensures the recursion reaches a selectable item.
                if (list.Any(x => x.GCIsSelectable))
                {
                    int old = X;
                    X--;
                    if (X < 0)
                        X = list.Count - 1;
                    if (X != old)
                    {
                        if (!list[X].GCIsSelectable)
                        {
                            list[old].GCSelected = false;
                            Left();
                        }
                        else
                        {
                            list[old].GCSelected = false;
                            list[X].GCSelected = true;
                        }
                    }
                }
            }
        }

        public async void Up()
        {
            // The whole grid must hold at least one selectable item, which is what stops the
            // recursion further down.
            if (GameControllers.Any(r => r.Any(x => x.GCIsSelectable)))
            {
                int yOld = Y;
                int xOld = X;
                Y--;
                if (Y < 0)
                    Y = GameControllers.Count - 1;
                // X is clamped to the new row's last index when that row is shorter, e.g. X = 3
                // entering a two-item row becomes 1.
                if(X >= GameControllers[Y].Count)
                {
                    X = GameControllers[Y].Count - 1;
                }
                // When the cell straight above is not selectable, the cursor jumps to that row's
                // last selectable item, not the nearest one.
                if (!GameControllers[Y][X].GCIsSelectable)
                {
                    // Skipped only when the move came back to the same cell, as in a single-row
                    // grid whose current cell is unselectable.
                    if (Y != yOld || X != xOld)
                    {
                        GameControllers[yOld][xOld].GCSelected = false;
                        if (GameControllers[Y].Where(x => x.GCIsSelectable).Count() > 0)
                        {
                            // IndexOf on the last selectable item gives its column: in [A, B, C]
                            // with only A and B selectable, X becomes 1.
                            X = GameControllers[Y].IndexOf(GameControllers[Y].Where(x => x.GCIsSelectable).Last());
                            GameControllers[Y][X].GCSelected = true;
                            ScrollViewScroll();
                        }
                        else
                        {
                            // Recursion stops at the first row with a selectable item; the check
                            // at the top makes sure that one exists.
                            Up();
                        }
                    }
                }
                else
                {
                    GameControllers[yOld][xOld].GCSelected = false;
                    // On Android, refreshes the list view that holds the old cell when that cell
                    // is a RowItem.
                    AndroidRowItemUnselect(yOld, xOld);
                    GameControllers[Y][X].GCSelected = true;
                    ScrollViewScroll();
                }
            }
        }

        /// <summary>
        /// Same path as Up in the other direction, wrapping from the bottom row to the top; here
        /// the old cell is cleared before the same-cell check, so it is cleared even when the
        /// cursor does not move.
        /// </summary>
        public async void Down()
        {
            if (GameControllers.Any(r => r.Any(x => x.GCIsSelectable)))
            {
                int yOld = Y;
                int xOld = X;
                Y++;
                if (Y >= GameControllers.Count)
                    Y = 0;
                if (X >= GameControllers[Y].Count)
                {
                    X = GameControllers[Y].Count - 1;
                }
                if (!GameControllers[Y][X].GCIsSelectable)
                {
                    GameControllers[yOld][xOld].GCSelected = false;
                    if (Y != yOld || X != xOld)
                    {
                        if (GameControllers[Y].Where(x => x.GCIsSelectable).Count() > 0)
                        {
                            X = GameControllers[Y].IndexOf(GameControllers[Y].Where(x => x.GCIsSelectable).Last());
                            GameControllers[Y][X].GCSelected = true;
                            ScrollViewScroll();
                        }
                        else
                        {
                            // Keeps going down past rows with no selectable item; the check at the
                            // top ensures such a row exists.
                            Down();
                        }
                    }
                }
                else
                {
                    GameControllers[yOld][xOld].GCSelected = false;
                    AndroidRowItemUnselect(yOld, xOld);
                    GameControllers[Y][X].GCSelected = true;
                    ScrollViewScroll();
                }
            }
        }

        /// <summary>
        /// Picks the list to refresh: with a vertical ScrollView, the RowItem's own list found
        /// through its Meta index; otherwise the single ListView in full or forced mode. Refresh is
        /// posted with BeginInvokeOnMainThread so that it runs on the UI thread.
        /// </summary>
        private void AndroidRowItemUnselect(int y, int x)
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                if (GameControllers[y][x] is RowItem)
                {
                    RowItem row = (RowItem)GameControllers[y][x];
                    if (ScrollView != null && ScrollView.Orientation == ScrollOrientation.Vertical)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ListViews[row.Meta].Refresh();
                        });
                    }
                    else if (FullListView || ForceListViewScroll)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ListView.Refresh();
                        });
                    }

                }
            }
        }

        /// <summary>
        /// Only a horizontal ScrollView is scrolled for header moves, and the cast requires the
        /// secondary item to be an Element.
        /// </summary>
        private void SecondaryScrollViewScroll()
        {
            if (ScrollView != null && ScrollView.Orientation == ScrollOrientation.Horizontal)
            {
                ScrollView.ScrollToAsync((Element)SecondaryGet(SecondaryX), ScrollToPosition.MakeVisible, true);
            }
        }

        /// <summary>
        /// A View is located by its offset in the scroll content, summed from its own Y and each
        /// ancestor's Y until the next parent is no longer a View, and is then placed with a
        /// 40-unit margin. A non-View item is treated as a RowItem and its list view is centered.
        /// In full or forced list mode the ListView scrolls to the row instead.
        /// </summary>
        private async void ScrollViewScroll()
        {
            if (ScrollView != null && ScrollView.Orientation == ScrollOrientation.Vertical)
            {
                if (GameControllers[Y][X] is View)
                {
                    View selected = (View)GameControllers[Y][X];
                    View parent = (View)selected.Parent;
                    double newScroll = (selected.Y - ScrollView.Y);
                    while (parent != null && parent.Parent.GetType().IsSubclassOf(typeof(View)))
                    {
                        newScroll += parent.Y;
                        parent = (View)parent.Parent;
                    }

                    double height = selected.Height;
                    double scrollY = ScrollView.ScrollY;
                    // When scrollY equals newScroll neither branch below runs and the offset stays
                    // 0, which scrolls to the top.
                    double finalOffset = 0;

                    // Item above the visible area: its top is placed 40 units below the viewport
                    // top, e.g. scrollY 500 and newScroll 300 give 260.
                    if (scrollY > newScroll)
                    {
                        finalOffset = newScroll - 40;
                    }
                    else if (scrollY < newScroll)
                    {
                        // Item at or below the current top: its bottom plus 40 is checked against
                        // the viewport bottom. With scrollY 0, viewport height 600 and an item at
                        // 700 of height 50, newScroll is 750, 600 is not past 790, and the offset
                        // becomes 750 + 40 - 600 = 190. If the item already fits, scrollY is kept.
                        newScroll += height;
                        if ((scrollY + ScrollView.Height) > (newScroll + 40))
                        {
                            finalOffset = scrollY;
                        }
                        else
                        {
                            finalOffset = (newScroll + 40 - ScrollView.Height);
                        }
                    }

                    // Clamped so an item near the top, e.g. newScroll 20 with scrollY 100, scrolls
                    // to 0 instead of -20.
                    finalOffset = Math.Max(0, finalOffset);
                    await ScrollView.ScrollToAsync(ScrollView.X, finalOffset, true);
                }
                else
                {
                    // Items that are not Views are cast to RowItem, and Meta picks its
                    // DataListView in ListViews.
                    RowItem row = (RowItem)GameControllers[Y][X];
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ListViews[row.Meta].Refresh();
                        });
                    }
                    await ScrollView.ScrollToAsync(ListViews[row.Meta], ScrollToPosition.Center, true);
                }
            }
            else if (FullListView || ForceListViewScroll)
            {
                IGameController gameController = Get();
                // Exact RowItem type only; any other controller leaves the list where it is.
                if (gameController.GetType() == typeof(RowItem))
                {
                    RowItem rowItem = (RowItem)gameController;
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ListView.Refresh();
                        });
                        // Android scrolls with the default position and animation; other platforms
                        // center the row without animation.
                        ListView.ScrollTo(rowItem);
                    }
                    else
                    {
                        ListView.ScrollTo(rowItem, ScrollToPosition.Center, false);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing for a null or empty list view. In full mode the grid is rebuilt as one row
        /// per RowItem, with the visible headers as the secondary row. Otherwise the list view is
        /// appended and its rows are added below the existing ones.
        /// </summary>
        public void AddListview(DataListView listview, bool fullListView)
        {
            if (listview != null && listview.Items.Count > 0)
            {
                FullListView = fullListView;
                if (fullListView)
                {
                    ListView = listview;
                    ClearActive();
                    ClearRows();
                    // Each item's click and long click call the list view's Press and LongPress
                    // with the item's first text cell; ?. skips the call when no handler is set.
                    foreach (RowItem item in listview.RowItems)
                    {
                        item.OnClick = (() =>
                        {
                            listview.Press?.Invoke(new RowItemClick(item.Text[0]));
                        });
                        item.OnLongClick = (() =>
                        {
                            listview.LongPress?.Invoke(new RowItemClick(item.Text[0]));
                        });
                        AddRow(new List<IGameController>() { item });
                    }

                    int x = 0;
                    List<IGameController> list = new List<IGameController>();
                    foreach (CustomLabel label in listview.Header)
                    {
                        // Headers with zero width are left out, so SecondaryX counts visible
                        // columns only; x walks Header and Width in parallel.
                        if (listview.Width[x] > 0)
                        {
                            list.Add(listview.Header[x]);
                        }
                        x++;
                    }
                    AddSecondaryRow(list);

                    if (Controller.ControllerConnected)
                    {
                        SetActive(0, 0);
                    }
                    // Clears every header, then re-marks the one at SecondaryX, which keeps the
                    // column position when the grid is rebuilt.
                    ClearSecondaryActive();
                    if (Controller.ControllerConnected)
                    {
                        SetSecondaryActive(SecondaryX);
                    }

                    // Filtering the list calls back into this method, so the grid and headers are
                    // rebuilt from the filtered rows.
                    ListView.OnFilter = (() => { AddListview(listview, fullListView); });
                }
                else
                {
                    if (ListViews == null)
                    {
                        ListViews = new List<DataListView>();
                    }
                    ListViews.Add(listview);
                    foreach (RowItem item in listview.RowItems)
                    {
                        item.OnClick = (() =>
                        {
                            listview.Press?.Invoke(new RowItemClick(item.Text[0]));
                        });
                        item.OnLongClick = (() =>
                        {
                            listview.LongPress?.Invoke(new RowItemClick(item.Text[0]));
                        });
                        // Meta records which entry of ListViews owns the row, e.g. rows of the
                        // second list view added get 1.
                        item.Meta = ListViews.Count - 1;
                        AddRow(new List<IGameController>() { item });
                    }
                }
            }
        }

        /// <summary>
        /// Makes ScrollViewScroll and AndroidRowItemUnselect use this list when there is no
        /// vertical ScrollView; unlike full mode, the grid is left unchanged.
        /// </summary>
        public void SetForceListViewScroll(DataListView listview)
        {
            ForceListViewScroll = true;
            ListView = listview;
        }
    }
}
