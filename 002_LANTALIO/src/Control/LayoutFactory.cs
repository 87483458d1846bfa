/*
 * Builds Xamarin.Forms pieces for a hockey management app: filter panels shown inside popups,
 * preset alert button lists, a trade-history row, a skater stats table, and helpers for tap,
 * long-press and scroll handling. Most filter panels follow one path. The caller creates badges
 * with SetBadgeList and passes them in, SetBadgeRow lays them out, SetOtherInactive decides which
 * badges clear the others when touched, and SetFilterTopButton places CLEAR on the left and APPLY
 * on the right. APPLY either turns the active badges, dropdowns and search text into predicates
 * over RowItem.Text columns and calls DataListView.FilterBy, or hands the raw selection to a
 * caller callback, then pops the top popup. Filter state lives in the caller's badges and in
 * closures created per call; the class keeps no fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Hockey_Legacy_2;
using Hockey_Legacy_2.Model;
using LANTALIO.Renderer;
using LANTALIO.View;
using FFImageLoading;
using FFImageLoading.Forms;
using Plugin.CrossPlatformTintedImage.Abstractions;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using HLMCore.Model;
using Hockey_Legacy_2.Enumerable;
using PCLStorage;
using System.IO;
using LANTALIO.Notifications;
using System.IO.Compression;
using LANTALIO.Lists;
using LANTALIO.Enumerable;
using System.Runtime.CompilerServices;
using Alert = LANTALIO.Notifications.Alert;
using Device = Xamarin.Forms.Device;

namespace LANTALIO.Control
{
    /// <summary>
    /// A static class with no fields, so every piece of filter state is captured in the lambdas
    /// built by each factory call and survives only as long as the returned layout and its buttons.
    /// </summary>
    public static class LayoutFactory
    {
        /// <summary>
        /// Builds the contract filter panel. badges[0] must hold at least six position badges (0
        /// ALL, 1 to 4 skater positions, 5 G) and badges[1] at least four contract badges, because
        /// both lists are read by fixed index. Rows are matched on Text[1] for the ALL case,
        /// Text[3] for the position code and Text[2] for the contract status.
        /// </summary>
        public static StackLayout GetContractFilter(DataListView list, List<List<Badge>> badges)
        {
            // Vertical container for the button row and the two badge rows; its bottom padding of
            // 30 is assigned after the rows are added.
            var filterParent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 15
            };

            // The button text is set before SetFilterTopButton runs, because that helper styles
            // and builds both buttons.
            CustomButton btnApply = new CustomButton();
            btnApply.Text = "APPLY";
            CustomButton btnClear = new CustomButton();
            btnClear.Text = "CLEAR";

            // CLEAR goes on the left and APPLY on the right, both colored with the active team's
            // primary color because no color is passed.
            StackLayout topView = SetFilterTopButton(btnClear, btnApply);

            filterParent.Children.Add(topView);

            // Badge indexes are fixed by the order of the strings the caller gave to SetBadgeList,
            // and every lambda below relies on that order.
            var positions = badges[0];
            filterParent.Children.Add(SetBadgeRow(positions, "Position"));

            var contracts = badges[1];
            filterParent.Children.Add(SetBadgeRow(contracts, "Contract Status"));

            filterParent.Padding = new Thickness(0, 0, 0, 30);

            //ALL
            positions[0].AddTouch(SetOtherInactive(positions, new int[1] { 0 }));
            //F
            positions[1].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            // Skater badges 1 to 4 share the same keep-set, so touching any of them deactivates
            // only ALL (0) and G (5) and leaves the other skater badges alone. Several skater
            // positions can therefore be combined. ALL and G keep only themselves, so touching
            // either one clears every other position badge.
            positions[2].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            positions[3].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            positions[4].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            //G
            positions[5].AddTouch(SetOtherInactive(positions, new int[1] { 5 }));

            // APPLY builds up to two OR-lists of predicates: one for positions and one for
            // contract status. A row passes a list when it matches any predicate in it. When both
            // lists are in use, the row must pass both.
            btnApply.GetButton().OnClick = async () =>
            {
                // These two flags decide which lists exist. With no badge active in either row,
                // the else branch passes null to FilterBy instead of a predicate.
                bool hasPositionFilter = positions.Any(x => x.Active);
                bool hasContractFilter = contracts.Any(x => x.Active);
                if (hasPositionFilter || hasContractFilter)
                {
                    // A null list means that criterion is not used at all. This keeps it distinct
                    // from an empty list, on which Any would reject every row.
                    List<Predicate<RowItem>> orCriteria = null;
                    List<Predicate<RowItem>> orCriteria2 = null;
                    if (hasPositionFilter)
                    {
                        orCriteria = new List<Predicate<RowItem>>();
                        // ALL wins over G, and G wins over the skater badges. This precedence only
                        // matters if badges end up active together despite the touch wiring. ALL
                        // keeps any row whose Text[1] is not an empty string.
                        if (positions[0].Active)
                        {
                            orCriteria.Add(x => x.Text[1] != "");
                        }
                        else if (positions[5].Active)
                        {
                            orCriteria.Add(x => x.Text[3] == "G");
                        }
                        else
                        {
                            // These checks are independent ifs, so every active skater badge adds
                            // its own predicate. For example, LW and RW active yields two
                            // predicates, and a row whose Text[3] is "LW" or "RW" passes.
                            if (positions[1].Active)
                            {
                                orCriteria.Add(x => x.Text[3] == "LW");
                            }
                            if (positions[2].Active)
                            {
                                orCriteria.Add(x => x.Text[3] == "C");
                            }
                            if (positions[3].Active)
                            {
                                orCriteria.Add(x => x.Text[3] == "RW");
                            }
                            if (positions[4].Active)
                            {
                                // The fourth skater badge matches either of the two defense codes,
                                // "LD" or "RD".
                                orCriteria.Add(x => x.Text[3] == "LD" || x.Text[3] == "RD");
                            }
                        }
                    }
                    if (hasContractFilter)
                    {
                        // Contract badges have no exclusivity wiring in this method, so any mix of
                        // them can be active and their predicates are ORed together.
                        orCriteria2 = new List<Predicate<RowItem>>();
                        if (contracts[0].Active)
                        {
                            // The first contract badge matches every status text other than "UFA",
                            // "RFA" and "Unsigned", so it is the complement of the other three
                            // badges combined.
                            orCriteria2.Add(x => x.Text[2] != "UFA" && x.Text[2] != "RFA" && x.Text[2] != "Unsigned");
                        }
                        if (contracts[1].Active)
                        {
                            orCriteria2.Add(x => x.Text[2] == "UFA");
                        }
                        if (contracts[2].Active)
                        {
                            orCriteria2.Add(x => x.Text[2] == "RFA");
                        }
                        if (contracts[3].Active)
                        {
                            orCriteria2.Add(x => x.Text[2] == "Unsigned");
                        }
                    }
                    // Reaching this point means at least one list is non-null. The final else
                    // therefore runs only when both exist, and it requires a match in each.
                    // Example: C and RFA active keeps a row with Text[3] "C" and Text[2] "RFA",
                    // but drops a C row whose status is "UFA".
                    if (orCriteria != null && orCriteria2 == null)
                    {
                        // The lambda captures orCriteria itself, so the predicate list is
                        // evaluated each time FilterBy applies the predicate to a row.
                        list.FilterBy(x => orCriteria.Any(y => y(x)));
                    }
                    else if (orCriteria == null && orCriteria2 != null)
                    {
                        list.FilterBy(x => orCriteria2.Any(y => y(x)));
                    }
                    else
                    {
                        list.FilterBy(x => orCriteria.Any(y => y(x)) && orCriteria2.Any(y => y(x)));
                    }
                }
                else
                {
                    // Null is handed over when no position or contract badge is active.
                    list.FilterBy(null);
                }

                // The pop is started without being awaited, so the handler returns while the popup
                // is still closing.
                PopupNavigation.Instance.PopAsync(true);

            };

            // CLEAR resets the badges to ALL only. It does not call FilterBy, so the list keeps
            // its current filter until APPLY is pressed again.
            btnClear.OnClick = async () =>
            {
                foreach(Badge badge in positions)
                {
                    badge.SetInactive();
                }
                foreach(Badge badge in contracts)
                {
                    badge.SetInactive();
                }
                // ALL is reactivated after the loops have cleared every badge, so the panel
                // reopens in its default position selection.
                positions[0].SetActive(true);
            };

            return filterParent;
        }

        /// <summary>
        /// Free-agent variant of the contract filter with the same layout and touch wiring but
        /// shifted columns. Text[2] is used for the ALL case, Text[4] for the position code and
        /// Text[9] for the contract status. Only the first two contract badges are read, so
        /// badges[1] needs at least two entries.
        /// </summary>
        public static StackLayout GetFreeAgentFilter(DataListView list, List<List<Badge>> badges)
        {
            var filterParent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 15
            };

            // Both buttons are created before the top row, because SetFilterTopButton styles and
            // builds them.
            CustomButton btnApply = new CustomButton();
            CustomButton btnClear = new CustomButton();
            btnApply.Text = "APPLY";
            btnClear.Text = "CLEAR";

            StackLayout topView = SetFilterTopButton(btnClear, btnApply);

            filterParent.Children.Add(topView);

            var positions = badges[0];
            filterParent.Children.Add(SetBadgeRow(positions, "Position"));

            var contracts = badges[1];
            filterParent.Children.Add(SetBadgeRow(contracts, "Contract Status"));

            filterParent.Padding = new Thickness(0, 0, 0, 30);

            //ALL
            positions[0].AddTouch(SetOtherInactive(positions, new int[1] { 0 }));
            //F
            positions[1].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            // As in the contract filter, skater badges 1 to 4 can be combined, while ALL and G
            // each clear the rest of the position row.
            positions[2].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            positions[3].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            positions[4].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            //G
            positions[5].AddTouch(SetOtherInactive(positions, new int[1] { 5 }));

            // The predicate lists follow the same rules as GetContractFilter: null for an unused
            // criterion, ORed predicates inside a list, and both lists ANDed when both exist.
            btnApply.OnClick = async () =>
            {
                bool hasPositionFilter = positions.Any(x => x.Active);
                bool hasContractFilter = contracts.Any(x => x.Active);
                if (hasPositionFilter || hasContractFilter)
                {
                    List<Predicate<RowItem>> orCriteria = null;
                    List<Predicate<RowItem>> orCriteria2 = null;
                    if (hasPositionFilter)
                    {
                        orCriteria = new List<Predicate<RowItem>>();
                        if (positions[0].Active)
                        {
                            // ALL keeps any row whose third column is not empty; the position
                            // checks below use the fifth column.
                            orCriteria.Add(x => x.Text[2] != "");
                        }
                        else if (positions[5].Active)
                        {
                            orCriteria.Add(x => x.Text[4] == "G");
                        }
                        else
                        {
                            if (positions[1].Active)
                            {
                                orCriteria.Add(x => x.Text[4] == "LW");
                            }
                            if (positions[2].Active)
                            {
                                orCriteria.Add(x => x.Text[4] == "C");
                            }
                            if (positions[3].Active)
                            {
                                orCriteria.Add(x => x.Text[4] == "RW");
                            }
                            if (positions[4].Active)
                            {
                                orCriteria.Add(x => x.Text[4] == "LD" || x.Text[4] == "RD");
                            }
                        }
                    }
                    if (hasContractFilter)
                    {
                        orCriteria2 = new List<Predicate<RowItem>>();
                        // The contract status column index is captured by both lambdas. Changing
                        // it here moves both checks together.
                        var position = 9;
                        if (contracts[0].Active)
                        {
                            // The first contract badge matches "UFA" and the second matches "RFA".
                            // Rows with any other status text pass only when no contract badge is
                            // active.
                            orCriteria2.Add(x => x.Text[position] == "UFA");
                        }
                        if (contracts[1].Active)
                        {
                            orCriteria2.Add(x => x.Text[position] == "RFA");
                        }
                    }
                    // The three branches select position-only, contract-only or combined
                    // filtering, in the same way as the contract panel.
                    if (orCriteria != null && orCriteria2 == null)
                    {
                        list.FilterBy(x => orCriteria.Any(y => y(x)));
                    }
                    else if (orCriteria == null && orCriteria2 != null)
                    {
                        list.FilterBy(x => orCriteria2.Any(y => y(x)));
                    }
                    else
                    {
                        list.FilterBy(x => orCriteria.Any(y => y(x)) && orCriteria2.Any(y => y(x)));
                    }
                }
                else
                {
                    // No active badge in either row sends null to FilterBy.
                    list.FilterBy(null);
                }
                PopupNavigation.Instance.PopAsync(true);
            };

            // CLEAR deactivates everything and then reactivates ALL, without reapplying the
            // filter.
            btnClear.OnClick = async () =>
            {
                foreach(var badge in positions)
                {
                    badge.SetInactive();
                }
                foreach(var badge in contracts)
                {
                    badge.SetInactive();
                }
                positions[0].SetActive(true);
            };

            return filterParent;
        }

        /// <summary>
        /// Roster-move filter with a position row only; badges[0] needs at least six badges. Every
        /// position check reads Text[2], including the ALL check.
        /// </summary>
        public static StackLayout GetRosterMoveFilter(DataListView list, List<List<Badge>> badges)
        {
            var filterParent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 15
            };

            CustomButton btnApply = new CustomButton();
            CustomButton btnClear = new CustomButton();
            btnApply.Text = "APPLY";
            btnClear.Text = "CLEAR";

            StackLayout topView = SetFilterTopButton(btnClear, btnApply);

            filterParent.Children.Add(topView);

            var positions = badges[0];
            filterParent.Children.Add(SetBadgeRow(positions, "Position"));

            // There is no contract row here, so the bottom padding follows directly after the
            // single badge row.
            filterParent.Padding = new Thickness(0, 0, 0, 30);

            //ALL
            positions[0].AddTouch(SetOtherInactive(positions, new int[1] { 0 }));
            //F
            positions[1].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            positions[2].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            positions[3].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            positions[4].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            //G
            positions[5].AddTouch(SetOtherInactive(positions, new int[1] { 5 }));

            // With any position badge active, a single OR-list is built and passed to FilterBy.
            // Otherwise null is passed.
            btnApply.OnClick = async () =>
            {
                if (positions.Any(x => x.Active))
                {
                    List<Predicate<RowItem>> orCriteria = null;
                    // Column 2 holds the position code in roster-move rows; every predicate below
                    // captures this index.
                    var position = 2;
                    orCriteria = new List<Predicate<RowItem>>();

                    if (positions[0].Active)
                    {
                        // ALL keeps every row whose position text is not empty.
                        orCriteria.Add(x => x.Text[position] != "");
                    }
                    else if(positions[5].Active)
                    {
                        orCriteria.Add(x => x.Text[position] == "G");
                    }
                    else
                    {
                        if (positions[1].Active)
                        {
                            orCriteria.Add(x => x.Text[position] == "LW");
                        }
                        if (positions[2].Active)
                        {
                            orCriteria.Add(x => x.Text[position] == "C");
                        }
                        if (positions[3].Active)
                        {
                            orCriteria.Add(x => x.Text[position] == "RW");
                        }
                        if (positions[4].Active)
                        {
                            // Unlike the contract panels, the defense badge here also accepts a
                            // plain "D" besides "LD" and "RD".
                            orCriteria.Add(x => x.Text[position] == "D" || x.Text[position] == "LD" || x.Text[position] == "RD");
                        }
                    }

                    list.FilterBy(x => orCriteria.Any(y => y(x)));
                }
                else
                {
                    list.FilterBy(null);
                }

                PopupNavigation.Instance.PopAsync(true);
            };

            // This CLEAR deactivates every position badge and does not reactivate ALL. An APPLY
            // right after it therefore takes the no-badge branch and passes null.
            btnClear.OnClick = async () =>
            {
                foreach (var badge in positions)
                {
                    badge.SetInactive();
                }
            };

            return filterParent;
        }

        /// <summary>
        /// Trade filter with a position row, which needs at least seven badges (index 6 is P), and
        /// a name search. update is called on APPLY to obtain the list to filter; its argument is
        /// true only when P is active. color tints the buttons, and onApply runs after filtering.
        /// </summary>
        public static StackLayout GetTradeFilter(DataListView list, List<List<Badge>> badges, Func<bool, DataListView> update, Color? color = null, Action onApply = null)
        {
            var filterParent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 15
            };

            CustomButton btnApply = new CustomButton();
            btnApply.Text = "APPLY";
            // GetValueOrDefault yields the default Color when color is null. SetFilterTopButton
            // then reassigns both backgrounds, falling back to the active team's primary color.
            btnApply.BackgroundColor = color.GetValueOrDefault();
            CustomButton btnClear = new CustomButton();
            btnClear.Text = "CLEAR";
            btnClear.BackgroundColor = color.GetValueOrDefault();
            StackLayout topView = SetFilterTopButton(btnClear, btnApply, color);

            filterParent.Children.Add(topView);

            var positions = badges[0];
            filterParent.Children.Add(SetBadgeRow(positions, "Position"));

            // The search field sits under its own label below the badge row and starts empty.
            var searchLabel = GenerateFilterLabel("Search");
            filterParent.Children.Add(searchLabel);

            var search = new TextField();
            search.Build("");
            filterParent.Children.Add(search);

            filterParent.Padding = new Thickness(0, 0, 0, 30);

            //ALL
            positions[0].AddTouch(SetOtherInactive(positions, new int[1] { 0 }));
            //F
            positions[1].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            // Skater badges 1 to 4 combine freely; ALL, G and P each clear every other position
            // badge when touched.
            positions[2].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            positions[3].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            positions[4].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            //G
            positions[5].AddTouch(SetOtherInactive(positions, new int[1] { 5 }));
            //P
            positions[6].AddTouch(SetOtherInactive(positions, new int[1] { 6 }));

            // Each APPLY first replaces the captured list with the result of update, then filters
            // that new list. Because the lambda captures the variable, later APPLY presses also
            // start from whatever update last returned.
            btnApply.OnClick = async () =>
            {
                List<Predicate<RowItem>> orCriteria = null;
                if (positions.Any(x => x.Active))
                {
                    // Column 3 holds the position code in trade rows.
                    var position = 3;
                    orCriteria = new List<Predicate<RowItem>>();

                    if (positions[0].Active)
                    {
                        // ALL, G and the skater badges all request the list with false; only P
                        // requests it with true.
                        list = update.Invoke(false);
                        orCriteria.Add(x => x.Text[position] != "");
                    }
                    else if (positions[5].Active)
                    {
                        list = update.Invoke(false);
                        orCriteria.Add(x => x.Text[position] == "G");
                    }
                    else if (positions[6].Active)
                    {
                        // P does no position narrowing of its own. It keeps any row with a
                        // non-empty position column from the list update returned for true.
                        list = update.Invoke(true);
                        orCriteria.Add(x => x.Text[position] != "");
                    }
                    else
                    {
                        list = update.Invoke(false);
                        if (positions[1].Active)
                        {
                            orCriteria.Add(x => x.Text[position] == "LW");
                        }
                        if (positions[2].Active)
                        {
                            orCriteria.Add(x => x.Text[position] == "C");
                        }
                        if (positions[3].Active)
                        {
                            orCriteria.Add(x => x.Text[position] == "RW");
                        }
                        if (positions[4].Active)
                        {
                            orCriteria.Add(x => x.Text[position] == "LD" || x.Text[position] == "RD");
                        }
                    }
                }

                // The search criterion is always a single predicate. It is either a
                // case-insensitive substring match of the search text in Text[1], or an
                // always-true predicate when the field is empty, so it never blocks rows by
                // itself.
                List<Predicate<RowItem>> orCriteria3 = new List<Predicate<RowItem>>();
                if(!search.IsEmpty())
                {
                    // Both sides are lowercased, so "mac" matches a name column containing
                    // "MacDonald".
                    orCriteria3.Add(x => x.Text[1].ToLower().Contains(search.Text.ToLower()));
                }
                else
                {
                    orCriteria3.Add(x => true);
                }

                // When no position badge is active, orCriteria stays null and FilterBy receives
                // null, so any search text is not applied on that path. update is also not called
                // then.
                if (orCriteria != null)
                {
                    list.FilterBy(x => orCriteria.Any(y => y(x)) && orCriteria3.Any(y => y(x)));
                }
                else
                {
                    list.FilterBy(null);
                }

                // The optional callback runs after FilterBy and before the popup is dismissed.
                onApply?.Invoke();

                PopupNavigation.Instance.PopAsync(true);
            };

            // CLEAR resets the badges to ALL and empties the search text, without reapplying the
            // filter.
            btnClear.OnClick = async () =>
            {
                foreach (var badge in positions)
                {
                    badge.SetInactive();
                }
                search.Text = "";
                positions[0].SetActive(true);
            };

            return filterParent;
        }

        /// <summary>
        /// Player-stats filter with optional category and status rows, a team dropdown and a name
        /// search. from is the category index; a negative value hides the category controls.
        /// updateCategory and onTeamListUpdated supply a new list and team list when the category
        /// changes. update(bool, from) supplies the list on APPLY, with true when the G badge is
        /// active. updateTeam receives the chosen city name whenever the team dropdown changes.
        /// </summary>
        public static StackLayout GetPlayerStatsFilter(
            List<Team> teamList,
            DataListView list,
            List<List<Badge>> badges,
            Func<bool, int, DataListView> update,
            string teamCity,
            Action<string> updateTeam,
            int from,
            Func<int, DataListView> updateCategory,
            Func<int, List<Team>> onTeamListUpdated
        )
        {
            // Unlike the contract panels, this container gets the theme item color as background.
            var filterParent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 15,
                BackgroundColor = Controller.Theme.ItemColor
            };

            CustomButton btnApply = new CustomButton();
            btnApply.Text = "APPLY";
            CustomButton btnClear = new CustomButton();
            btnClear.Text = "CLEAR";

            StackLayout topView = SetFilterTopButton(btnClear, btnApply);

            filterParent.Children.Add(topView);

            // The category label is created in every case but added only when from is 0 or more,
            // together with the dropdown below.
            var categoryLabel = GenerateFilterLabel("Category");

            if (from >= 0)
            {
                filterParent.Children.Add(categoryLabel);
            }

            // teams and dd are declared before the category dropdown because its callback captures
            // both. dd stays null until it is assigned further down.
            List<string> teams = new List<string>();
            DropDown dd = null;

            // The position in this list is the category index handed to updateCategory and
            // onTeamListUpdated, so Season is 0 and World Cup is 3.
            List<string> options = new List<string>
            {
                "Season",
                "Playoffs",
                "World Juniors",
                "World Cup"
            };
            // On a category change the callback maps the chosen text back to its index, replaces
            // the list, stores the index in from so later APPLY calls pass it to update, fetches
            // that category's teams and refills the team dropdown. The team dropdown is reset to
            // "All".
            var ddOptions = new DropDown(options, delegate (object o)
            {
                var objects = (object[])o;
                int index = options.IndexOf((string)objects[1]);
                list = updateCategory.Invoke(index);

                from = index;
                teamList = onTeamListUpdated.Invoke(index);

                teams = new List<string>();
                teams.Add("All");
                // The refilled team list is sorted by CityName, with "All" first, matching the
                // order used when the dropdown was first built.
                foreach (Team x in teamList.OrderBy(x => x.CityName))
                {
                    teams.Add(x.CityName);
                }
                dd.SetItemSource(teams);
                dd.SetSelectedItem(teams[0]);
            });
            if (from >= 0)
            {
                ddOptions.Build();
                // The dropdown opens on the category the caller passed in.
                ddOptions.SetSelectedIndex(from);
                filterParent.Children.Add(ddOptions);
            }

            var positions = badges[0];
            filterParent.Children.Add(SetBadgeRow(positions, "Position"));

            filterParent.Padding = new Thickness(0, 0, 0, 30);

            List<Badge> status = null;

            // The status row exists only when a second badge list is supplied, and it needs at
            // least two badges. Its first two badges each clear the other when touched, so at most
            // one of them is active after a touch.
            if (badges.Count > 1)
            {
                status = badges[1];
                filterParent.Children.Add(SetBadgeRow(status, "Status"));

                filterParent.Padding = new Thickness(0, 0, 0, 30);

                status[0].AddTouch(SetOtherInactive(status, new int[1] { 0 }));
                status[1].AddTouch(SetOtherInactive(status, new int[1] { 1 }));
            }

            // The team dropdown starts as "All" followed by every team city sorted alphabetically.
            var teamLabel = GenerateFilterLabel("Team");
            filterParent.Children.Add(teamLabel);

            teams.Add("All");
            foreach (Team team in teamList.OrderBy(x => x.CityName))
            {
                teams.Add(team.CityName);
            }
            dd = new DropDown(teams, delegate (object o)
            {
                var objects = (object[])o;
                updateTeam.Invoke((string)objects[1]);
            });
            dd.Build();
            // The caller's teamCity is preselected; the APPLY handler compares the selection to
            // the literal "All".
            dd.SetSelectedItem(teamCity);
            filterParent.Children.Add(dd);

            var searchLabel = GenerateFilterLabel("Search");
            filterParent.Children.Add(searchLabel);

            var search = new TextField();
            search.Build("");
            filterParent.Children.Add(search);

            //ALL
            positions[0].AddTouch(SetOtherInactive(positions, new int[1] { 0 }));
            //F
            positions[1].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            positions[2].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            positions[3].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            positions[4].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            //G
            positions[5].AddTouch(SetOtherInactive(positions, new int[1] { 5 }));

            // APPLY builds four OR-lists: position, team, search and status. When a position badge
            // is active, the row must match all four. With no position badge, only the team
            // criterion is applied.
            btnApply.OnClick = async () =>
            {
                List<Predicate<RowItem>> orCriteria = null;

                if (positions.Any(x => x.Active))
                {
                    // Column 2 holds the position code in these stats rows.
                    var index = 2;

                    orCriteria = new List<Predicate<RowItem>>();

                    if (positions[0].Active)
                    {
                        list = update.Invoke(false, from);
                        orCriteria.Add(x => x.Text[index] != "");
                    }
                    else if (positions[5].Active)
                    {
                        // The G badge requests the list with true and then keeps any row with a
                        // non-empty position column. It adds no check for the position code
                        // itself.
                        list = update.Invoke(true, from);
                        orCriteria.Add(x => x.Text[index] != "");
                    }
                    else
                    {
                        list = update.Invoke(false, from);
                        if (positions[1].Active)
                        {
                            orCriteria.Add(x => x.Text[index] == "LW");
                        }
                        if (positions[2].Active)
                        {
                            orCriteria.Add(x => x.Text[index] == "C");
                        }
                        if (positions[3].Active)
                        {
                            orCriteria.Add(x => x.Text[index] == "RW");
                        }
                        if (positions[4].Active)
                        {
                            // The defense badge accepts "D", "RD" or "LD".
                            orCriteria.Add(x => x.Text[index] == "D" || x.Text[index] == "RD" || x.Text[index] == "LD");
                        }
                    }
                }

                List<Predicate<RowItem>> orCriteria2 = new List<Predicate<RowItem>>();

                // With "All" selected, the team criterion accepts every row. Otherwise the
                // selected city is looked up in the current teamList, and First requires that city
                // to be present.
                if (dd.SelectedItem == "All")
                {
                    orCriteria2.Add( x => true );
                }
                else
                {
                    var selectedTeam = teamList.First(x => x.CityName == dd.SelectedItem);
                    // Team membership is tested by comparing the row's second image with the small
                    // logo that Controller.GetTeamLogo returns for the selected team.
                    orCriteria2.Add(x => x.Images[1] == Controller.GetTeamLogo(selectedTeam, ImageSize.Small, false));
                }

                List<Predicate<RowItem>> orCriteria3 = new List<Predicate<RowItem>>();
                if(!search.IsEmpty())
                {
                    // Case-insensitive substring match of the search text against the name in
                    // Text[1].
                    orCriteria3.Add(x => x.Text[1].ToLower().Contains(search.Text.ToLower()));
                }
                else
                {
                    orCriteria3.Add(x => true);
                }

                List<Predicate<RowItem>> orCriteria4 = new List<Predicate<RowItem>>();
                // When the second status badge is active, only rows whose last Text column is the
                // string "True" pass. Otherwise the status criterion accepts every row.
                if(status != null && status[1].Active)
                {
                    orCriteria4.Add(x => x.Text[x.Text.Length - 1] == "True");
                }
                else
                {
                    orCriteria4.Add(x => true);
                }

                if(orCriteria != null)
                {
                    list.FilterBy(x => orCriteria.Any(y => y(x)) && orCriteria2.Any(y => y(x)) && orCriteria3.Any(y => y(x)) && orCriteria4.Any(y => y(x)));
                }
                else
                {
                    // Without an active position badge, update is not called and only the team
                    // filter is applied to the current list; search text and status are ignored on
                    // this path.
                    list.FilterBy(x => orCriteria2.Any(y => y(x)));
                }

                PopupNavigation.Instance.PopAsync(true);
            };

            // CLEAR restores ALL, the "All" team, an empty search and the first status badge. It
            // does not reapply the filter.
            btnClear.OnClick = async () =>
            {
                foreach (var badge in positions)
                {
                    badge.SetInactive();
                }
                positions[0].SetActive(true);
                dd.SelectedItem = "All";
                search.Text = "";
                if(badges.Count > 1)
                {
                    // The status list is fetched again from badges, so the reset works even though
                    // status was captured when the panel was built.
                    status = badges[1];
                    status[0].SetActive(true);
                    status[1].SetInactive();
                }
            };

            return filterParent;
        }

        /// <summary>
        /// Position filter that does no row matching itself. APPLY collects the indexes of the
        /// active badges among 0 to 5 and passes them to filter. Example: LW and RW active gives
        /// {1, 3}; no active badge gives an empty array.
        /// </summary>
        public static StackLayout GetPositionFilter(Action<int[]> filter, List<Badge> positions)
        {
            var filterParent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 15,
                BackgroundColor = Controller.Theme.ItemColor
            };

            CustomButton btnApply = new CustomButton();
            btnApply.Text = "APPLY";
            CustomButton btnClear = new CustomButton();
            btnClear.Text = "CLEAR";

            StackLayout topView = SetFilterTopButton(btnClear, btnApply);

            filterParent.Children.Add(topView);

            // positions must hold at least six badges, since indexes 0 to 5 are read directly.
            filterParent.Children.Add(SetBadgeRow(positions, "Position"));

            filterParent.Padding = new Thickness(0, 0, 0, 30);

            //ALL
            positions[0].AddTouch(SetOtherInactive(positions, new int[1] { 0 }));
            //F
            positions[1].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            positions[2].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            positions[3].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            positions[4].AddTouch(SetOtherInactive(positions, new int[4] { 1, 2, 3, 4 }));
            //G
            positions[5].AddTouch(SetOtherInactive(positions, new int[1] { 5 }));

            btnApply.OnClick = async () =>
            {
                // Indexes are added in ascending order because the ifs run from 0 to 5.
                List<int> foo = new List<int>();
                if (positions[0].Active)
                {
                    foo.Add(0);
                }
                if (positions[1].Active)
                {
                    foo.Add(1);
                }
                if (positions[2].Active)
                {
                    foo.Add(2);
                }
                if (positions[3].Active)
                {
                    foo.Add(3);
                }
                if (positions[4].Active)
                {
                    foo.Add(4);
                }
                if (positions[5].Active)
                {
                    foo.Add(5);
                }

                filter.Invoke(foo.ToArray());

                PopupNavigation.Instance.PopAsync(true);
            };

            // Unlike most panels, CLEAR here applies at once: it activates ALL and immediately
            // calls filter with {0}, and the popup stays open.
            btnClear.OnClick = async () =>
            {
                positions[0].SetActive(true);
                filter.Invoke(new int[1] { 0 });
            };

            return filterParent;
        }

        /// <summary>
        /// Coach filter with a role dropdown and a contract badge row; badges[0] must hold at least
        /// three badges. Role changes are reported right away through updateCategory. APPLY only
        /// calls filter, so the caller reads the contract badges itself.
        /// </summary>
        public static StackLayout GetCoachFilter(List<List<Badge>> badges, Action<int> updateCategory, Action filter)
        {
            var filterParent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 15,
                BackgroundColor = Controller.Theme.ItemColor
            };

            CustomButton btnApply = new CustomButton();
            btnApply.Text = "APPLY";
            CustomButton btnClear = new CustomButton();
            btnClear.Text = "CLEAR";

            StackLayout topView = SetFilterTopButton(btnClear, btnApply);

            filterParent.Children.Add(topView);

            var roleLabel = GenerateFilterLabel("Role");

            // Role index 0 is "All". Indexes 1 and 2 use the first league's abbreviation and index
            // 3 the second's, so League.Leagues needs at least two entries.
            var role = new List<string>
            {
                "All",
                League.Leagues[0].Abbreviation + " Head Coach",
                League.Leagues[0].Abbreviation + " Assistant Coach",
                League.Leagues[1].Abbreviation + " Head Coach"
            };
            // The selected text is mapped back to its list position and reported immediately,
            // before APPLY is pressed.
            var roleOptions = new DropDown(role, delegate (object o)
            {
                var objects = (object[])o;
                int index = role.IndexOf((string)objects[1]);
                updateCategory.Invoke(index);
            });
            roleOptions.Build();
            roleOptions.SetSelectedIndex(0);

            filterParent.Children.Add(roleLabel);
            filterParent.Children.Add(roleOptions);

            var contracts = badges[0];
            filterParent.Children.Add(SetBadgeRow(contracts, "Contract"));

            filterParent.Padding = new Thickness(0, 0, 0, 30);

            // Each of the three contract badges keeps only itself, so touching one clears the
            // other two.
            contracts[0].AddTouch(SetOtherInactive(contracts, new int[1] { 0 }));
            contracts[1].AddTouch(SetOtherInactive(contracts, new int[1] { 1 }));
            contracts[2].AddTouch(SetOtherInactive(contracts, new int[1] { 2 }));

            btnApply.OnClick = async () =>
            {
                filter.Invoke();

                PopupNavigation.Instance.PopAsync(true);
            };

            // CLEAR resets the contract row to its first badge and the role to "All", reports
            // category 0 and calls filter right away, without closing the popup.
            btnClear.OnClick = async () =>
            {
                foreach (var badge in contracts)
                {
                    badge.SetInactive();
                }
                contracts[0].SetActive(true);
                roleOptions.SelectedItem = "All";
                updateCategory.Invoke(0);
                filter.Invoke();
            };

            return filterParent;
        }

        /// <summary>
        /// Draft-result filter with one team dropdown. The dropdown starts with "ALL" and then
        /// lists League.TeamList cities in list order, unsorted. filter receives the selected text
        /// itself, not an index.
        /// </summary>
        public static StackLayout GetDraftResultFilter(Action<string> filter)
        {
            var filterParent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 15,
                BackgroundColor = Controller.Theme.ItemColor
            };

            CustomButton btnApply = new CustomButton();
            btnApply.Text = "APPLY";
            CustomButton btnClear = new CustomButton();
            btnClear.Text = "CLEAR";

            StackLayout topView = SetFilterTopButton(btnClear, btnApply);

            filterParent.Children.Add(topView);

            var teamLabel = GenerateFilterLabel("Team");

            var options = new List<string>
            {
                "ALL"
            };
            foreach (Team x in League.TeamList)
            {
                options.Add(x.CityName);
            }
            var ddOptions = new DropDown(options, delegate (object o)
            {
                var objects = (object[])o;
                int index = options.IndexOf((string)objects[1]);
            });
            // Index 0 ("ALL") is preselected.
            ddOptions.Build();
            ddOptions.SetSelectedIndex(0);

            filterParent.Children.Add(teamLabel);
            filterParent.Children.Add(ddOptions);

            filterParent.Padding = new Thickness(0, 0, 0, 30);

            btnApply.OnClick = async () =>
            {
                filter.Invoke(ddOptions.SelectedItem);

                PopupNavigation.Instance.PopAsync(true);
            };

            // CLEAR moves back to the first entry and calls filter at once with the text now
            // selected; the popup stays open.
            btnClear.OnClick = async () =>
            {
                ddOptions.SelectedIndex = 0;
                filter.Invoke(ddOptions.SelectedItem);
            };

            return filterParent;
        }

        /// <summary>
        /// Draft-history filter with year, team and search fields. APPLY passes an array of exactly
        /// three strings in the order team, search text, year. year is both the initial and the
        /// CLEAR selection for the year dropdown.
        /// </summary>
        public static StackLayout GetDraftHistoryFilter(Action<string[]> filter, int year)
        {
            var filterParent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 15,
                Padding = new Thickness(0, 0, 0, 15)
            };

            CustomButton btnApply = new CustomButton();
            btnApply.Text = "APPLY";
            CustomButton btnClear = new CustomButton();
            btnClear.Text = "CLEAR";

            StackLayout topView = SetFilterTopButton(btnClear, btnApply);

            filterParent.Children.Add(topView);

            var yearLabel = GenerateFilterLabel("Year");

            var optionsYear = new List<string>();
            // Min needs at least one entry in League.DraftItemList. The year options start at the
            // smallest Year and run for as many entries as the list holds. Example: smallest year
            // Y with three items gives Y, Y+1 and Y+2.
            int minYear = League.DraftItemList.Min(x => x.Year);
            for (int i = League.DraftItemList.Min(x => x.Year); i < League.DraftItemList.Count() + minYear; i++)
            {
                optionsYear.Add(i.ToString());
            }
            var ddOptionsYear = new DropDown(optionsYear, delegate (object o)
            {
                var objects = (object[])o;
                int index = optionsYear.IndexOf((string)objects[1]);
            });
            ddOptionsYear.Build();
            // The dropdown opens on the year passed in.
            ddOptionsYear.SetSelectedItem(year.ToString());

            filterParent.Children.Add(yearLabel);
            filterParent.Children.Add(ddOptionsYear);

            var teamLabel = GenerateFilterLabel("Team");

            // The team options are "ALL" followed by League.TeamList city names in their stored
            // order.
            var options = new List<string>
            {
                "ALL"
            };
            foreach (Team x in League.TeamList)
            {
                options.Add(x.CityName);
            }
            var ddOptions = new DropDown(options, delegate (object o)
            {
                var objects = (object[])o;
                int index = options.IndexOf((string)objects[1]);
            });
            ddOptions.Build();
            ddOptions.SetSelectedIndex(0);

            filterParent.Children.Add(teamLabel);
            filterParent.Children.Add(ddOptions);

            var search = GenerateFilterLabel("Search");
            filterParent.Children.Add(search);

            TextField search2 = new TextField();
            search2.Build("");
            filterParent.Children.Add(search2);

            btnApply.OnClick = async () =>
            {

                // Order matters to the caller: index 0 is the team, 1 the search text, 2 the year.
                filter.Invoke(new string[] { ddOptions.SelectedItem, search2.Text, ddOptionsYear.SelectedItem });

                PopupNavigation.Instance.PopAsync(true);
            };

            // CLEAR resets all three fields without calling filter.
            btnClear.OnClick = async () =>
            {
                ddOptions.SelectedIndex = 0;
                search2.Text = "";
                ddOptionsYear.SelectedItem = year.ToString();
            };

            return filterParent;
        }

        /// <summary>
        /// Search-only filter. nameIndex selects the Text column that is matched case-insensitively
        /// against the search text. If list is null, APPLY skips filtering but still closes the
        /// popup.
        /// </summary>
        public static StackLayout GetSearchFilter(DataListView list, int nameIndex)
        {
            var filterParent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 15
            };
            filterParent.Padding = new Thickness(0, 0, 0, 15);

            CustomButton btnApply = new CustomButton();
            btnApply.Text = "APPLY";
            CustomButton btnClear = new CustomButton();
            btnClear.Text = "CLEAR";

            StackLayout topView = SetFilterTopButton(btnClear, btnApply);

            filterParent.Children.Add(topView);

            var searchLabel = GenerateFilterLabel("Search");
            filterParent.Children.Add(searchLabel);

            var search = new TextField();
            search.Build("");
            filterParent.Children.Add(search);

            btnApply.OnClick = async () =>
            {
                if (list != null)
                {
                    List<Predicate<RowItem>> orCriteria3 = new List<Predicate<RowItem>>();
                    if (!search.IsEmpty())
                    {
                        // The lowered search text is taken at the moment a row is tested, not when
                        // the predicate is created.
                        orCriteria3.Add(x => x.Text[nameIndex].ToLower().Contains(search.Text.ToLower()));
                    }
                    else
                    {
                        // An empty search still passes a predicate that accepts every row, rather
                        // than null.
                        orCriteria3.Add(x => true);
                    }

                    list.FilterBy(x => orCriteria3.Any(y => y(x)));
                }

                PopupNavigation.Instance.PopAsync(true);
            };

            // CLEAR only empties the field; the list keeps its filter until the next APPLY.
            btnClear.OnClick = async () =>
            {
                search.Text = "";
            };

            return filterParent;
        }

        /// <summary>
        /// Team picker that reports the chosen dropdown index through onApply. The index is a
        /// position in the dropdown, which is sorted by CityName and has "All" at 0 when hasAll is
        /// true, not a position in teamList. currentTeam preselects a city. defaultClearValue, when
        /// given, is the item CLEAR selects.
        /// </summary>
        public static StackLayout GetTeamSelectionFilter(List<Team> teamList, Action<int> onApply, string currentTeam = "", bool hasAll = true, string defaultClearValue = null)
        {
            var filterParent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 15
            };
            filterParent.Padding = new Thickness(0, 0, 0, 15);

            CustomButton btnApply = new CustomButton();
            btnApply.Text = "APPLY";
            CustomButton btnClear = new CustomButton();
            btnClear.Text = "CLEAR";

            StackLayout topView = SetFilterTopButton(btnClear, btnApply);

            filterParent.Children.Add(topView);

            var teamLabel = GenerateFilterLabel("Team");
            filterParent.Children.Add(teamLabel);

            var teams = new List<string>();
            if (hasAll)
            {
                teams.Add("All");
            }

            // teamCounter starts at 1 when "All" occupies slot 0, so teamIndex points at the right
            // dropdown entry. Example: hasAll true and sorted cities A, B, C with currentTeam B
            // gives teamIndex 2. If no city matches, teamIndex stays 0.
            int teamIndex = 0;
            int teamCounter = hasAll ? 1 : 0;

            foreach (Team x in teamList.OrderBy(x => x.CityName))
            {
                teams.Add(x.CityName);
                if (x.CityName == currentTeam)
                {
                    teamIndex = teamCounter;
                }
                teamCounter++;
            }
            var dd = new DropDown(teams, delegate (object o)
            {
                var objects = (object[])o;
            });
            dd.Build();
            // Selects by item text taken from teams at the computed index.
            dd.SetSelectedItem(teams[teamIndex]);
            filterParent.Children.Add(dd);

            btnApply.OnClick = async () =>
            {
                // Reports SelectedIndex, then awaits the popup pop.
                onApply?.Invoke(dd.SelectedIndex);

                await PopupNavigation.Instance.PopAsync(true);
            };

            // CLEAR goes back to the first entry unless the caller supplied a specific item to
            // select instead.
            btnClear.OnClick = async () =>
            {
                if (defaultClearValue == null)
                {
                    dd.SetSelectedIndex(0);
                }
                else
                {
                    dd.SetSelectedItem(defaultClearValue);
                }
            };

            return filterParent;
        }

        /// <summary>
        /// Team and season picker. onApply receives a two-item object array holding the selected
        /// team text and the selected year text, either of which may be "All".
        /// </summary>
        public static StackLayout GetTeamAndSeasonSelectionFilter(List<Team> teamList, Action<object[]> onApply)
        {
            var filterParent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 15
            };
            filterParent.Padding = new Thickness(0, 0, 0, 15);

            CustomButton btnApply = new CustomButton();
            btnApply.Text = "APPLY";
            CustomButton btnClear = new CustomButton();
            btnClear.Text = "CLEAR";

            StackLayout topView = SetFilterTopButton(btnClear, btnApply);

            filterParent.Children.Add(topView);

            var teamLabel = GenerateFilterLabel("Team");
            filterParent.Children.Add(teamLabel);

            var teams = new List<string>();
            teams.Add("All");

            // Team entries are "All" followed by the cities sorted by name.
            foreach (Team x in teamList.OrderBy(x => x.CityName))
            {
                teams.Add(x.CityName);
            }
            var dd = new DropDown(teams, delegate (object o)
            {
                var objects = (object[])o;
            });
            dd.Build();
            dd.SetSelectedItem(teams[0]);
            filterParent.Children.Add(dd);

            var yearLabel = GenerateFilterLabel("Year");
            filterParent.Children.Add(yearLabel);

            var years = new List<string>();
            // Years run from League.YEAR through League.Year inclusive, then are reversed so the
            // newest comes first, with "All" put in front. Example: YEAR = Y and Year = Y+2 gives
            // All, Y+2, Y+1, Y. If Year is below YEAR, only "All" remains.
            for (int x = League.YEAR; x < League.Year + 1; x++)
            {
                years.Add(x.ToString());
            }
            years.Reverse();
            years.Insert(0, "All");

            var ddYears = new DropDown(years, delegate (object o)
            {
                var objects = (object[])o;
            });
            ddYears.Build();
            ddYears.SetSelectedItem(years[0]);
            filterParent.Children.Add(ddYears);

            btnApply.OnClick = async () =>
            {
                onApply?.Invoke(new object[2] { dd.SelectedItem, ddYears.SelectedItem });

                await PopupNavigation.Instance.PopAsync(true);
            };

            // CLEAR selects "All" in both dropdowns without calling onApply.
            btnClear.OnClick = async () =>
            {
                dd.SetSelectedIndex(0);
                ddYears.SetSelectedIndex(0);
            };

            return filterParent;
        }

        /// <summary>
        /// Community roster filter with a type dropdown (All, New, Verified) and a search field.
        /// selectedFilter must be 0, 1 or 2 because it indexes the three-entry list. onApply
        /// receives the selected index as an int, followed by the search text.
        /// </summary>
        public static StackLayout GetCommunityRosterFilter(string searchText, int selectedFilter, Action<object[]> onApply)
        {
            var filterParent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 15
            };
            filterParent.Padding = new Thickness(0, 0, 0, 15);

            CustomButton btnApply = new CustomButton();
            btnApply.Text = "APPLY";
            // These red backgrounds are reassigned by SetFilterTopButton, which uses the active
            // team's primary color when no color is passed.
            btnApply.BackgroundColor = Controller.Theme.HLMRed;
            CustomButton btnClear = new CustomButton();
            btnClear.Text = "CLEAR";
            btnClear.BackgroundColor = Controller.Theme.HLMRed;

            StackLayout topView = SetFilterTopButton(btnClear, btnApply);

            filterParent.Children.Add(topView);

            var typeLabel = GenerateFilterLabel("Type");

            filterParent.Children.Add(typeLabel);

            var filters = new List<string>();
            filters.Add("All");
            filters.Add("New");
            filters.Add("Verified");

            var dd = new DropDown(filters, delegate (object o)
            {
                var objects = (object[])o;
            });
            dd.Build();
            dd.SetSelectedItem(filters[selectedFilter]);
            filterParent.Children.Add(dd);

            var searchLabel = GenerateFilterLabel("Search");

            filterParent.Children.Add(searchLabel);

            var search = new TextField();
            // The previous search text is assigned before Build, so the field opens with it filled
            // in.
            search.Text = searchText;
            search.Build("");
            filterParent.Children.Add(search);

            // The array holds the dropdown index, not its text, and then the raw search text.
            btnApply.OnClick = async () =>
            {
                onApply?.Invoke(new object[2] { dd.SelectedIndex, search.Text });

                await PopupNavigation.Instance.PopAsync(true);
            };

            btnClear.OnClick = async () =>
            {
                dd.SetSelectedIndex(0);
                search.Text = "";
            };

            return filterParent;
        }

        /// <summary>
        /// Filter section label: size 13, centered, theme light text color. SetBadgeRow builds its
        /// own title in gray instead.
        /// </summary>
        private static Label GenerateFilterLabel(String text)
        {
            return new Label
            {
                FontSize = 13,
                Text = text,
                TextColor = Controller.Theme.LightTextColor,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
        }

        /// <summary>
        /// Returns a touch handler that deactivates every badge whose index is not in index. The
        /// handler reads list at touch time, so it sees the current active states. Example: with
        /// index {1, 2, 3, 4} on six badges, only badges 0 and 5 are deactivated. Activating the
        /// touched badge is left to Badge.
        /// </summary>
        private static Action SetOtherInactive(List<Badge> list, int[] index)
        {
            return delegate ()
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (!index.Contains(i))
                    {
                        list[i].SetInactive();
                    }
                }
            };
        }


        /// <summary>
        /// Lays out a titled badge row. On normal screens all badges sit on one horizontal line. On
        /// small screens, as reported by Controller.IsSmall, they are split across two centered
        /// rows. The badges become children of this row, so the caller's list is placed here.
        /// </summary>
        private static StackLayout SetBadgeRow(List<Badge> list, string title)
        {
            var customRow = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };

            var titleLabel = new Label
            {
                FontSize = 13,
                Text = title,
                TextColor = Color.Gray,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            var btnStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center
            };

            if(!Controller.IsSmall())
            {
                btnStack.Orientation = StackOrientation.Horizontal;
                foreach (Badge badge in list)
                {
                    btnStack.Children.Add(badge);
                }
            }
            else
            {
                btnStack.Orientation = StackOrientation.Vertical;
                var firstRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center
                };
                var secondRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center
                };

                // The first row takes indexes 0 through split. Five badges fit there by default,
                // but exactly six badges are split four and two. Examples: six badges put 0 to 3
                // on the first row and 4 and 5 on the second; seven badges put 0 to 4 first and 5
                // and 6 second. Five or fewer leave the second row empty.
                var counter = 0;
                var split = 4;
                if(list.Count == split + 2)
                {
                    split--;
                }
                foreach (Badge badge in list)
                {
                    if(counter <= split)
                    {
                        firstRow.Children.Add(badge);
                    }
                    else
                    {
                        secondRow.Children.Add(badge);
                    }
                    counter++;
                }
                btnStack.Children.Add(firstRow);
                btnStack.Children.Add(secondRow);
            }

            customRow.Children.Add(titleLabel);
            customRow.Children.Add(btnStack);

            return customRow;
        }

        /// <summary>
        /// Creates one touchable badge per string, in the same order, so a string's position
        /// becomes the badge index the filter panels test. With no color given, the active team's
        /// primary color is used.
        /// </summary>
        public static List<Badge> SetBadgeList(string[] text, Color? color = null)
        {
            if(!color.HasValue)
            {
                color = Controller.GetPrimaryColor(League.ActiveTeam);
            }
            var badgeList = new List<Badge>();
            foreach (string s in text)
            {
                Badge b = new Badge();
                // The color is applied through SetTouchEnabled. Corner radius 12, font size 13 and
                // padding 10 by 5 give every badge the same size style.
                b.SetTouchEnabled(color.Value);
                b.CornerRadius = 12;
                b.FontSize = 13;
                b.SetPadding(new Thickness(10, 5));
                b.Text = s;
                badgeList.Add(b);
            }

            return badgeList;
        }

        /// <summary>
        /// Builds the filter header: left button pinned to the start, right button to the end, and
        /// a one-unit separator line beneath. Both buttons get the given color, or the active
        /// team's primary color, with a readable text color from Controller.GetTextColor. The right
        /// button is bold. Build runs last on each button, after styling.
        /// </summary>
        private static StackLayout SetFilterTopButton(CustomButton left, CustomButton right, Color? color = null)
        {
            if (!color.HasValue)
            {
                color = Controller.GetPrimaryColor(League.ActiveTeam);
            }

            var customRow = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };

            var buttonRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var leftButton = new StackLayout
            {
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            left.BackgroundColor = color.Value;
            left.TextColor = Controller.GetTextColor(left.BackgroundColor);
            left.Build();
            leftButton.Children.Add(left);

            var rightButton = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            right.BackgroundColor = color.Value;
            right.TextColor = Controller.GetTextColor(right.BackgroundColor);
            right.FontAttributes = FontAttributes.Bold;
            right.Build();
            rightButton.Children.Add(right);

            var separator = new StackLayout
            {
                HeightRequest = 1,
                BackgroundColor = Controller.Theme.SeparatorColor
            };

            buttonRow.Children.Add(leftButton);
            buttonRow.Children.Add(rightButton);


            customRow.Children.Add(buttonRow);
            customRow.Children.Add(separator);

            return customRow;
        }

        /// <summary>
        /// Four buttons for the lineup alert, returned in this order: best lines, roster move, team
        /// view, cancel. The third label reads "MINOR TEAM" when the active league is Minor and
        /// "MAJOR TEAM" otherwise.
        /// </summary>
        public static List<CustomButton> GetLineupAlertButtons()
        {
            CustomButton setBestLineupsBtn = GetButton("BEST LINES", Controller.GetPrimaryColor(Controller.ActiveTeam), Color.White);
            CustomButton goToRosterMoveBtn = GetButton("GO TO ROSTER MOVE", Controller.GetPrimaryColor(Controller.ActiveTeam), Color.White);
            CustomButton goToLivingRosterBtn = GetButton((League.ActiveLeague == LeagueId.Minor ? "MINOR TEAM" : "MAJOR TEAM").ToUpper(), Controller.GetPrimaryColor(Controller.ActiveTeam), Color.White);
            // The cancel button is transparent with primary-colored text, so it stands apart from
            // the three filled buttons.
            CustomButton cancelBtn = GetButton("CANCEL", Color.Transparent, Controller.GetPrimaryColor(Controller.ActiveTeam));

            return new List<CustomButton> { setBestLineupsBtn, goToRosterMoveBtn, goToLivingRosterBtn, cancelBtn };
        }

        /// <summary>
        /// Returns the scouting staff alert buttons in order: go to staff, auto assign, dismiss.
        /// The dismiss button uses the theme item background.
        /// </summary>
        public static List<CustomButton> GetScoutingStaffAlertButtons()
        {
            CustomButton goToScoutingStaff = GetButton("GO TO SCOUTING STAFF", Controller.GetPrimaryColor(Controller.ActiveTeam), Color.White);
            CustomButton autoAssignBtn = GetButton("AUTO ASSIGN", Controller.GetPrimaryColor(Controller.ActiveTeam), Color.White);
            CustomButton cancelBtn = GetButton("DISMISS", Controller.Theme.ItemColor, Controller.GetPrimaryColor(Controller.ActiveTeam));

            return new List<CustomButton> { goToScoutingStaff, autoAssignBtn, cancelBtn };
        }

        /// <summary>
        /// Two buttons: a filled "GO TO LINEUP" first and an item-colored "DISMISS" second.
        /// </summary>
        public static List<CustomButton> GetNewSeasonAlert()
        {
            CustomButton cancelBtn = GetButton("GO TO LINEUP", Controller.GetPrimaryColor(Controller.ActiveTeam), Color.White);
            CustomButton dismissBtn = GetButton("DISMISS", Controller.Theme.ItemColor, Controller.GetPrimaryColor(Controller.ActiveTeam));

            return new List<CustomButton> { cancelBtn, dismissBtn };
        }

        /// <summary>
        /// Same shape as the new-season alert, with "GO TO TRADE" as the filled button.
        /// </summary>
        public static List<CustomButton> GetTradeDeadlineAlert()
        {
            CustomButton cancelBtn = GetButton("GO TO TRADE", Controller.GetPrimaryColor(Controller.ActiveTeam), Color.White);
            CustomButton dismissBtn = GetButton("DISMISS", Controller.Theme.ItemColor, Controller.GetPrimaryColor(Controller.ActiveTeam));

            return new List<CustomButton> { cancelBtn, dismissBtn };
        }

        /// <summary>
        /// Builds one button per label. isDismiss is read at the same position and must have at
        /// least as many entries as text. Dismiss buttons get the theme item background with
        /// team-colored text. The others are filled with the active team's primary color and a
        /// contrasting text color. Both fall back to red when League.UserTeam is null.
        /// </summary>
        public static List<CustomButton> GetButtons(List<string> text, List<bool> isDismiss)
        {
            var list = new List<CustomButton>();
            var counter = 0;
            foreach (string x in text)
            {
                if (isDismiss[counter])
                {
                    // The dismiss text color is derived by Controller.PrimaryColorFromBackground
                    // from the user team and the item background.
                    list.Add(GetButton(x, Controller.Theme.ItemColor, League.UserTeam == null ? Color.Red : Controller.PrimaryColorFromBackground(League.UserTeam, Controller.Theme.ItemColor)));
                }
                else
                {
                    var color = League.UserTeam == null ? Color.Red : Controller.GetPrimaryColor(Controller.ActiveTeam);
                    list.Add(GetButton(x, color, Controller.GetTextColor(color)));
                }
                counter++;
            }

            return list;
        }

        /// <summary>
        /// Single-entry list holding an item-colored "DISMISS" button with primary-colored text.
        /// </summary>
        public static List<CustomButton> GetDismissButton()
        {
            CustomButton goToLivingBtn = GetButton("DISMISS", Controller.Theme.ItemColor, Controller.GetPrimaryColor(Controller.ActiveTeam));

            return new List<CustomButton> { goToLivingBtn };
        }

        /// <summary>
        /// Three filled buttons for a scout entry, in the order profile, assign, fire.
        /// </summary>
        public static List<CustomButton> GetScoutButtons()
        {
            CustomButton goToProfileBtn = GetButton("VIEW PROFILE", Controller.GetPrimaryColor(League.ActiveTeam), Color.White);
            CustomButton goToAssignationsBtn = GetButton("ASSIGN PROSPECTS", Controller.GetPrimaryColor(League.ActiveTeam), Color.White);
            CustomButton fireBtn = GetButton("FIRE", Controller.GetPrimaryColor(League.ActiveTeam), Color.White);

            return new List<CustomButton> { goToProfileBtn, goToAssignationsBtn, fireBtn };
        }

        /// <summary>
        /// Two filled buttons for an injured player entry; the IR action comes first.
        /// </summary>
        public static List<CustomButton> GetInjuryButtons()
        {
            CustomButton goToProfileBtn = GetButton("REMOVE FORM IR", Controller.GetPrimaryColor(League.ActiveTeam), Color.White);
            CustomButton goToAssignationsBtn = GetButton("VIEW PROFILE", Controller.GetPrimaryColor(League.ActiveTeam), Color.White);

            return new List<CustomButton> { goToProfileBtn, goToAssignationsBtn };
        }

        /// <summary>
        /// Single filled "YES" button in the active team's primary color.
        /// </summary>
        public static List<CustomButton> GetYesButton()
        {
            CustomButton goToProfileBtn = GetButton("YES", Controller.GetPrimaryColor(League.ActiveTeam), Color.White);

            return new List<CustomButton> { goToProfileBtn };
        }

        /// <summary>
        /// Single "GO TO LINEUP" button colored from League.UserTeam rather than the active team.
        /// </summary>
        public static List<CustomButton> GetRosterMoveAlertButtons()
        {
            CustomButton goToRosterBtn = GetButton("GO TO LINEUP", Controller.GetPrimaryColor(League.UserTeam), Color.White);

            return new List<CustomButton> { goToRosterBtn };
        }

        /// <summary>
        /// Shared button style: bold, corner radius 15, horizontally centered. The button is built
        /// before it is returned, so callers get a ready view.
        /// </summary>
        private static CustomButton GetButton(string title, Color background, Color text)
        {
            CustomButton b = new CustomButton
            {
                Text = title,
                TextColor = text,
                BackgroundColor = background,
                FontAttributes = FontAttributes.Bold,
                CornerRadius = 15,
                HorizontalOptions = LayoutOptions.Center
            };
            b.Build();

            return b;
        }

        /// <summary>
        /// Returns an array of the given length with every entry set to Color.Pink. A length of
        /// zero gives an empty array, and a negative length throws when the array is allocated.
        /// </summary>
        public static Color[] GenerateColorArray(int lenght)
        {
            var array = new Color[lenght];
            for (int i = 0; i < lenght; i++)
            {
                array[i] = Color.Pink;
            }
            return array;
        }

        /// <summary>
        /// Returns an array of the given length filled with the theme's main text color.
        /// </summary>
        public static Color[] GenerateTextColorArray(int lenght)
        {
            var array = new Color[lenght];
            for (int i = 0; i < lenght; i++)
            {
                array[i] = Controller.Theme.MainTextColor;
            }
            return array;
        }

        /// <summary>
        /// Returns an array of the given length filled with the given color.
        /// </summary>
        public static Color[] GenerateTextColorArray(int lenght, Color color)
        {
            var array = new Color[lenght];
            for (int i = 0; i < lenght; i++)
            {
                array[i] = color;
            }
            return array;
        }

        /// <summary>
        /// Returns an array of the given length filled with fa, which is FontAttributes.None unless
        /// given.
        /// </summary>
        public static FontAttributes[] GenerateFontAttributeArray(int lenght, FontAttributes fa = FontAttributes.None)
        {
            var array = new FontAttributes[lenght];
            for (int i = 0; i < lenght; i++)
            {
                array[i] = fa;
            }
            return array;
        }

        /// <summary>
        /// Wraps action in a Command, stores it on the view through the LongPressedEffect attached
        /// property and adds a new effect instance. This overload does not check action for null.
        /// Calling it twice adds a second effect.
        /// </summary>
        public static void SetLongPress(Xamarin.Forms.View view, Action action)
        {
            var command = new Command(action);
            LongPressedEffect.SetCommand(view, command);
            view.Effects.Add(new LongPressedEffect());
        }

        /// <summary>
        /// Same as the action-only overload, but also stores param as the command parameter, and
        /// does nothing at all when action is null.
        /// </summary>
        public static void SetLongPress(Xamarin.Forms.View view, Action<object> action, object param)
        {
            if (action != null)
            {
                var command = new Command(action);
                LongPressedEffect.SetCommand(view, command);
                LongPressedEffect.SetCommandParameter(view, param);
                view.Effects.Add(new LongPressedEffect());
            }
        }

        /// <summary>
        /// On platforms other than Android a TapGestureRecognizer is added, and its handler
        /// tolerates a null action. On Android a PressedEffect with the action as its command is
        /// added instead, and only when action is not null.
        /// </summary>
        public static void SetPress(Xamarin.Forms.View view, Action action)
        {
            if (Device.RuntimePlatform != Device.Android)
            {
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (s, e) =>
                {
                    action?.Invoke();
                };
                view.GestureRecognizers.Add(tapGestureRecognizer);
            }
            else
            {
                if (action != null)
                {
                    var command = new Command(action);
                    PressedEffect.SetCommand(view, command);
                    view.Effects.Add(new PressedEffect());
                }
            }
        }

        /// <summary>
        /// Android-style press on every platform: PressedEffect with a command and parameter,
        /// attached only when action is not null.
        /// </summary>
        public static void SetPress(Xamarin.Forms.View view, Action<object> action, object param)
        {
            if (action != null)
            {
                var command = new Command(action);
                PressedEffect.SetCommand(view, command);
                PressedEffect.SetCommandParameter(view, param);
                view.Effects.Add(new PressedEffect());
            }
        }

        /// <summary>
        /// Removes every gesture recognizer and every effect, including unrelated ones, before
        /// attaching the same action as both press and long press. Repeated calls therefore replace
        /// the handlers instead of stacking them.
        /// </summary>
        public static void SetPressAndLongPress(Xamarin.Forms.View view, Action action)
        {
            int length = view.GestureRecognizers.Count;
            for (int i = 0; i < length; i++)
            {
                // Removing at index 0 as many times as the original count empties the collection
                // without indexing past its shrinking end.
                view.GestureRecognizers.RemoveAt(0);
            }
            view.Effects.Clear();

            SetPress(view, action);
            SetLongPress(view, action);
        }

        /// <summary>
        /// Removes all gesture recognizers and then all effects from the view.
        /// </summary>
        public static void ClearPressAndLongPress(Xamarin.Forms.View view)
        {
            ClearPress(view);
            ClearLongPress(view);
        }

        /// <summary>
        /// Removes all gesture recognizers. On Android, a PressedEffect added by SetPress remains,
        /// because that is stored in Effects.
        /// </summary>
        public static void ClearPress(Xamarin.Forms.View view)
        {
            int length = view.GestureRecognizers.Count;
            for (int i = 0; i < length; i++)
            {
                view.GestureRecognizers.RemoveAt(0);
            }
        }

        /// <summary>
        /// Clears every effect on the view, not only the long-press one.
        /// </summary>
        public static void ClearLongPress(Xamarin.Forms.View view)
        {
            view.Effects.Clear();
        }

        /// <summary>
        /// Clears every effect on the view.
        /// </summary>
        public static void ClearEffect(Xamarin.Forms.View view)
        {
            view.Effects.Clear();
        }

        /// <summary>
        /// Replaces everything in parent with a single centered, bold placeholder message, padded
        /// by 50, in the theme's large text size.
        /// </summary>
        public static void GetNothingYet(StackLayout parent, string text = "Nothing yet!")
        {
            parent.Children.Clear();

            var view = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 50
            };

            var nothingYetLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Controller.Theme.BigTextSize,
                FontAttributes = FontAttributes.Bold,
                TextColor = Controller.Theme.MainTextColor,
                Text = text,
            };

            view.Children.Add(nothingYetLabel);

            parent.Children.Add(view);
        }

        /// <summary>
        /// Shows the community sharing form and uploads the file at itemPath. Only one upload per
        /// calendar day is allowed, except for the account named LANTALIO. itemName selects the
        /// extension: "Roster" becomes .hlr and anything else .txt. On success the local file is
        /// deleted.
        /// </summary>
        public static void RosterSharingForm(string itemName, string itemPath, string baseName, Action<string> beforeUpload)
        {
            // The quota compares only the day of the year with the stored upload day, so the form
            // opens again once the date moves to another day number.
            bool canUpload = Controller.UserConfig.LastUploadDay != DateTime.Now.DayOfYear;
            if(!canUpload && Controller.UserConfig.Username != "LANTALIO")
            {
                Controller.Notification("You have reached your upload quota for the day", NotificationType.Error);
                return;
            }
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Controller.Theme.ItemColor,
                Padding = 20
            };

            var title = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 18,
                Text = "Community Sharing",
                TextColor = Controller.Theme.MainTextColor
            };

            // The name field shows "<itemName> name" as its prompt and starts filled with
            // baseName.
            var tfName = new TextField();
            tfName.Build(string.Format("{0} name", itemName));
            tfName.Text = baseName;

            var tfDescription = new TextField();
            tfDescription.Build("Description");

            var buttonSend = new CustomButton
            {
                BackgroundColor = Controller.Theme.HLMRed,
                TextColor = Color.White,
                Text = "SEND",
                OnClick = async () =>
                {
                    // Both fields are checked on every press so an earlier error flag is cleared
                    // once that field is filled in. The upload starts only when both are
                    // non-empty.
                    bool isValid = true;

                    if (string.IsNullOrEmpty(tfName.Text))
                    {
                        tfName.SetError(true);
                        tfName.SetErrorText("Enter a title");
                        isValid = false;
                    }
                    else
                    {
                        tfName.SetError(false);
                    }

                    if (string.IsNullOrEmpty(tfDescription.Text))
                    {
                        tfDescription.SetError(true);
                        tfDescription.SetErrorText("Enter a description");
                        isValid = false;
                    }
                    else
                    {
                        tfDescription.SetError(false);
                    }

                    if (isValid)
                    {
                        try
                        {
                            // The callback receives the entered name and runs before the waiting
                            // popup is shown and the file is opened. An exception it throws is
                            // handled by the catch below.
                            beforeUpload?.Invoke(tfName.Text);

                            // A new GUID per upload makes the storage folder name unique. The same
                            // platform-year-month-day-GUID string is stored as the record's id, so
                            // the record points to its uploaded file.
                            var uid = Guid.NewGuid();
                            await PopupNavigation.Instance.PushAsync(new Notifications.WaitingNotification("Uploading"), true);

                            var day = DateTime.Now.Day;
                            var month = DateTime.Now.Month;
                            var year = DateTime.Now.Year;
                            var platform = Device.RuntimePlatform;

                            // The file at itemPath is streamed into storage under
                            // rostershare/<id>/, named after itemName with ".hlr" for "Roster" and
                            // ".txt" otherwise.
                            using (var stream = File.Open(itemPath, FileMode.Open))
                            {
                                            await Controller.App.FirebaseStorage
                                                                 .Child("rostershare")
                                                                 .Child(platform + "-" + year + "-" + month + "-" + day + "-" + uid.ToString())
                                                                 .Child(itemName + (itemName == "Roster" ? ".hlr" : ".txt"))
                                                                 .PutAsync(stream);
                                           
                                stream.Close();
                                stream.Dispose();
                            }

                            // iOS sends the metadata as a dictionary to FirestoreUpload with
                            // "pendingroster". Other platforms send an anonymous object with the
                            // same seven fields to "pendingroster22".
                            if (Device.RuntimePlatform == Device.iOS)
                            {
                                var dico = new Dictionary<object, object>();
                                dico.Add("author", Controller.UserConfig.Username);
                                dico.Add("email", Controller.UserConfig.Email);
                                dico.Add("description", tfDescription.Text);
                                dico.Add("name", tfName.Text);
                                dico.Add("type", itemName.ToLower());
                                // The date is day/month/year with no zero padding, read again from
                                // DateTime.Now rather than from the values captured above.
                                dico.Add("date", (DateTime.Now.Day).ToString() + "/" + (DateTime.Now.Month).ToString() + "/" + (DateTime.Now.Year).ToString());
                                dico.Add("id", platform + "-" + year + "-" + month + "-" + day + "-" + uid.ToString());
                                Xamarin.Forms.DependencyService.Get<IHLM>().FirestoreUpload(dico, "pendingroster");
                            }
                            else
                            {
                                var document = new { 
                                    author = Controller.UserConfig.Username,
                                    email = Controller.UserConfig.Email,
                                    description = tfDescription.Text,
                                    name = tfName.Text,
                                    type = itemName.ToLower(),
                                    date = (DateTime.Now.Day).ToString() + "/" + (DateTime.Now.Month).ToString() + "/" + (DateTime.Now.Year).ToString(),
                                    id = platform + "-" + year + "-" + month + "-" + day + "-" + uid.ToString()
                                };
                                Xamarin.Forms.DependencyService.Get<IHLM>().FirestoreUpload(document, "pendingroster22");
                            }

                            // After the metadata call, every popup is closed, including the
                            // waiting one, and the success alert is shown. Only then is the upload
                            // recorded and the local file deleted.
                            await PopupNavigation.Instance.PopAllAsync(true);
                            await PopupNavigation.Instance.PushAsync(new Alert(null, "Upload succesful", "Your upload is under review. If there's something wrong with your upload, you will be contacted by email.", new List<CustomButton>(), false, true), true);

                            Controller.UserConfig.SetUpload();

                            File.Delete(itemPath);
                        }
                        catch(Exception ex)
                        {
                            // Any exception along the way closes all popups and shows "Upload
                            // failed". SetUpload and File.Delete are skipped, so the quota is not
                            // used and the file stays in place.
                            await PopupNavigation.Instance.PopAllAsync(true);
                            await PopupNavigation.Instance.PushAsync(new Notifications.Notification("Upload failed", NotificationType.Error), true);
                        }
                    }
                }
            };
            buttonSend.Build();

            layout.Children.Add(title);
            layout.Children.Add(tfName);
            layout.Children.Add(tfDescription);
            layout.Children.Add(buttonSend);

            // The form is shown in a dismissable Alert; the push is not awaited.
            Alert alert = new Alert(layout);
            alert.SetDismissable(true);

            PopupNavigation.Instance.PushAsync(alert, true);
        }

        /// <summary>
        /// Builds one trade-history entry. With o null, every text, color, logo and visibility is
        /// bound by path for use in a templated list. With o given, the values are copied from it
        /// once. The frame border color is bound in both cases. The header shows the two teams side
        /// by side, followed by up to five rows pairing an Away entry on the left with a Home entry
        /// on the right.
        /// </summary>
        public static StackLayout GetTradeHistoryItem(TradeHistoryHolder o = null)
        {
            var vertL = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 20)
            };

            // This hidden label carries IdString, the id source for the tap handlers. It must hold
            // at least ten semicolon-separated integers: fields 0 to 4 belong to HomeOne through
            // HomeFive, and fields 5 to 9 to AwayOne through AwayFive.
            var idLabel = new Label();
            if (o == null)
            {
                idLabel.SetBinding(Label.TextProperty, new Binding("IdString"));
            }
            else
            {
                idLabel.Text = o.IdString;
            }
            idLabel.IsVisible = false;
            vertL.Children.Add(idLabel);

            var l5 = new Label();
            if (o == null)
            {
                l5.SetBinding(Label.TextProperty, new Binding("DateText"));
            }
            else
            {
                l5.Text = o.DateText;
            }
            l5.VerticalOptions = LayoutOptions.FillAndExpand;
            l5.VerticalTextAlignment = TextAlignment.Center;
            l5.HorizontalTextAlignment = TextAlignment.Center;
            l5.HorizontalOptions = LayoutOptions.FillAndExpand;
            l5.FontSize = Controller.Theme.TextSize;
            l5.TextColor = Controller.Theme.MainTextColor;
            vertL.Children.Add(l5);

            var contentF = new Frame
            {
                Margin = 0,
                Padding = 0,
                HasShadow = false,
                CornerRadius = 0
            };
            // Border color always comes from the BindingContext, even when o supplies every other
            // value.
            contentF.SetBinding(Frame.BorderColorProperty, new Binding("BorderColor"));
            var contentL = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                Margin = 0,
                Spacing = 0
            };
            contentF.Content = contentL;

            int a = 0;
            // Two equal star columns, so each team's header strip takes half the width.
            var gridL = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };
            var hl = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
            };
            if (o == null)
            {
                hl.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ColorOne"));
            }
            else
            {
                // ColorOne is a hex string converted with Color.FromHex when values are set
                // directly.
                hl.BackgroundColor = Color.FromHex(o.ColorOne);
            }
            hl.HorizontalOptions = LayoutOptions.FillAndExpand;
            hl.Padding = 5;
            gridL.Children.Add(hl, 0, a);

            var logoL = new Image
            {
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            };
            if (o == null)
            {
                logoL.SetBinding(Image.SourceProperty, new Binding("LogoOne"));
            }
            else
            {
                logoL.Source = o.LogoOne;
            }
            hl.Children.Add(logoL);

            var citylabel1 = new Label
            {
                FontAttributes = FontAttributes.Bold
            };
            if (o == null)
            {
                citylabel1.SetBinding(Label.TextProperty, new Binding("One.City"));
            }
            else
            {
                citylabel1.Text = o.One.City;
            }
            citylabel1.FontSize = Controller.Theme.BigTextSize;
            citylabel1.VerticalOptions = LayoutOptions.FillAndExpand;
            citylabel1.VerticalTextAlignment = TextAlignment.Center;
            citylabel1.HorizontalTextAlignment = TextAlignment.Start;
            citylabel1.HorizontalOptions = LayoutOptions.FillAndExpand;
            citylabel1.TextColor = Color.White;
            hl.Children.Add(citylabel1);

            var hl2 = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
            };
            if (o == null)
            {
                hl2.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ColorTwo"));
            }
            else
            {
                hl2.BackgroundColor = Color.FromHex(o.ColorTwo);
            }
            hl2.HorizontalOptions = LayoutOptions.FillAndExpand;
            hl2.Padding = 5;
            // The second team's strip is mirrored: city text aligned to the end, with the logo
            // added after it on the right.
            gridL.Children.Add(hl2, 1, a);

            var logoL2 = new Image
            {
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            };
            if (o == null)
            {
                logoL2.SetBinding(Image.SourceProperty, new Binding("LogoTwo"));
            }
            else
            {
                logoL2.Source = o.LogoTwo;
            }
            var citylabel2 = new Label
            {
                FontAttributes = FontAttributes.Bold
            };
            if (o == null)
            {
                citylabel2.SetBinding(Label.TextProperty, new Binding("Two.City"));
            }
            else
            {
                citylabel2.Text = o.Two.City;
            }
            citylabel2.FontSize = Controller.Theme.BigTextSize;
            citylabel2.VerticalTextAlignment = TextAlignment.Center;
            citylabel2.HorizontalTextAlignment = TextAlignment.Start;
            citylabel2.HorizontalTextAlignment = TextAlignment.End;
            citylabel2.HorizontalOptions = LayoutOptions.FillAndExpand;
            citylabel2.TextColor = Color.White;
            hl2.Children.Add(citylabel2);
            hl2.Children.Add(logoL2);

            var nameLabel = new CustomLabel();
            if (o == null)
            {
                nameLabel.SetBinding(Label.TextProperty, new Binding("AwayOne"));
            }
            else
            {
                nameLabel.Text = o.AwayOne;
            }
            nameLabel.FontSize = Controller.Theme.TextSize;
            nameLabel.HorizontalTextAlignment = TextAlignment.Start;
            nameLabel.VerticalTextAlignment = TextAlignment.Center;
            nameLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            nameLabel.TextColor = Controller.Theme.MainTextColor;
            nameLabel.Padding = 5;
            nameLabel.BackgroundColor = Controller.Theme.RowColor;
            // Tapping a name parses field 5 of the id string at tap time, so rebinding a recycled
            // cell updates the target. Ids of 0 or more are player ids. Ids below -1 are negated
            // pick ids, so "-12" looks up pick 12. An id of -1 finds no active player. Failing
            // that, the retired list is searched for the same id, and the player is loaded from
            // the save file by year and id. Otherwise "Player unavailable" is shown.
            var tapButton = new TapGestureRecognizer();
            tapButton.Tapped += (s, e) =>
            {
                // Convert.ToInt32 needs a numeric field, and Split needs enough fields for index 5
                // to exist.
                var k = Convert.ToInt32(idLabel.Text.Split(';')[5]);
                var player = k >= 0 ? League.GetPlayer(k, true) : (k < -1 ? League.GetPlayerFromPickId(-k, true) : null);

                if (player != null)
                {
                    Controller.Push(new PlayerCard(player, true), true);
                }
                else
                {
                    var r = League.RetiredList.FirstOrDefault(x => x.Id == Convert.ToInt32(idLabel.Text.Split(';')[5]));
                    if(r != null)
                    {
                        player = League.SaveFile.GetRetired(r.Year, r.Id);
                        if (player != null)
                        {
                            Controller.Push(new PlayerCard(player, true), true);
                        }
                        else
                        {
                            Controller.Notification("Player unavailable", NotificationType.Error);
                        }
                    }
                    else
                    {
                        Controller.Notification("Player unavailable", NotificationType.Error);
                    }
                }
            };
            nameLabel.GestureRecognizers.Add(tapButton);

            var nameLabel2 = new CustomLabel();
            if (o == null)
            {
                nameLabel2.SetBinding(Label.TextProperty, new Binding("AwayTwo"));
            }
            else
            {
                nameLabel2.Text = o.AwayTwo;
            }
            nameLabel2.FontSize = Controller.Theme.TextSize;
            nameLabel2.HorizontalTextAlignment = TextAlignment.Start;
            nameLabel2.VerticalTextAlignment = TextAlignment.Center;
            nameLabel2.HorizontalOptions = LayoutOptions.FillAndExpand;
            nameLabel2.TextColor = Controller.Theme.MainTextColor;
            nameLabel2.BackgroundColor = Controller.Theme.AlternateRowColor;
            nameLabel2.Padding = 5;
            // The same tap logic as the first Away label, reading field 6 of the id string.
            tapButton = new TapGestureRecognizer();
            tapButton.Tapped += (s, e) =>
            {
                var k = Convert.ToInt32(idLabel.Text.Split(';')[6]);
                var player = k >= 0 ? League.GetPlayer(k, true) : (k < -1 ? League.GetPlayerFromPickId(-k, true) : null);

                if (player != null)
                {
                    Controller.Push(new PlayerCard(player, true), true);
                }
                else
                {
                    var r = League.RetiredList.FirstOrDefault(x => x.Id == Convert.ToInt32(idLabel.Text.Split(';')[6]));
                    if (r != null)
                    {
                        player = League.SaveFile.GetRetired(r.Year, r.Id);
                        if (player != null)
                        {
                            Controller.Push(new PlayerCard(player, true), true);
                        }
                        else
                        {
                            Controller.Notification("Player unavailable", NotificationType.Error);
                        }
                    }
                    else
                    {
                        Controller.Notification("Player unavailable", NotificationType.Error);
                    }
                }
            };
            nameLabel2.GestureRecognizers.Add(tapButton);

            var nameLabel3 = new CustomLabel();
            if (o == null)
            {
                nameLabel3.SetBinding(Label.TextProperty, new Binding("AwayThree"));
            }
            else
            {
                nameLabel3.Text = o.AwayThree;
            }
            
            nameLabel3.FontSize = Controller.Theme.TextSize;
            nameLabel3.HorizontalTextAlignment = TextAlignment.Start;
            nameLabel3.VerticalTextAlignment = TextAlignment.Center;
            nameLabel3.HorizontalOptions = LayoutOptions.FillAndExpand;
            nameLabel3.TextColor = Controller.Theme.MainTextColor;
            nameLabel3.Padding = 5;
            nameLabel3.BackgroundColor = Controller.Theme.RowColor;
            // The third Away label reads field 7 of the id string.
            tapButton = new TapGestureRecognizer();
            tapButton.Tapped += (s, e) =>
            {
                var k = Convert.ToInt32(idLabel.Text.Split(';')[7]);
                var player = k >= 0 ? League.GetPlayer(k, true) : (k < -1 ? League.GetPlayerFromPickId(-k, true) : null);

                if (player != null)
                {
                    Controller.Push(new PlayerCard(player, true), true);
                }
                else
                {
                    var r = League.RetiredList.FirstOrDefault(x => x.Id == Convert.ToInt32(idLabel.Text.Split(';')[7]));
                    if (r != null)
                    {
                        player = League.SaveFile.GetRetired(r.Year, r.Id);
                        if (player != null)
                        {
                            Controller.Push(new PlayerCard(player, true), true);
                        }
                        else
                        {
                            Controller.Notification("Player unavailable", NotificationType.Error);
                        }
                    }
                    else
                    {
                        Controller.Notification("Player unavailable", NotificationType.Error);
                    }
                }
            };
            nameLabel3.GestureRecognizers.Add(tapButton);

            var nameLabel4 = new CustomLabel();
            if (o == null)
            {
                nameLabel4.SetBinding(Label.TextProperty, new Binding("AwayFour"));
            }
            else
            {
                nameLabel4.Text = o.AwayFour;
            }
            
            nameLabel4.FontSize = Controller.Theme.TextSize;
            nameLabel4.HorizontalTextAlignment = TextAlignment.Start;
            nameLabel4.VerticalTextAlignment = TextAlignment.Center;
            nameLabel4.HorizontalOptions = LayoutOptions.FillAndExpand;
            nameLabel4.TextColor = Controller.Theme.MainTextColor;
            nameLabel4.BackgroundColor = Controller.Theme.AlternateRowColor;
            nameLabel4.Padding = 5;
            // The fourth Away label reads field 8.
            tapButton = new TapGestureRecognizer();
            tapButton.Tapped += (s, e) =>
            {
                var k = Convert.ToInt32(idLabel.Text.Split(';')[8]);
                var player = k >= 0 ? League.GetPlayer(k, true) : (k < -1 ? League.GetPlayerFromPickId(-k, true) : null);

                if (player != null)
                {
                    Controller.Push(new PlayerCard(player, true), true);
                }
                else
                {
                    var r = League.RetiredList.FirstOrDefault(x => x.Id == Convert.ToInt32(idLabel.Text.Split(';')[8]));
                    if (r != null)
                    {
                        player = League.SaveFile.GetRetired(r.Year, r.Id);
                        if (player != null)
                        {
                            Controller.Push(new PlayerCard(player, true), true);
                        }
                        else
                        {
                            Controller.Notification("Player unavailable", NotificationType.Error);
                        }
                    }
                    else
                    {
                        Controller.Notification("Player unavailable", NotificationType.Error);
                    }
                }
            };
            nameLabel4.GestureRecognizers.Add(tapButton);

            var nameLabel5 = new CustomLabel();
            if (o == null)
            {
                nameLabel5.SetBinding(Label.TextProperty, new Binding("AwayFive"));
            }
            else
            {
                nameLabel5.Text = o.AwayFive;
            }
            
            nameLabel5.FontSize = Controller.Theme.TextSize;
            nameLabel5.VerticalTextAlignment = TextAlignment.Center;
            nameLabel5.HorizontalTextAlignment = TextAlignment.Start;
            nameLabel5.HorizontalOptions = LayoutOptions.FillAndExpand;
            nameLabel5.TextColor = Controller.Theme.MainTextColor;
            nameLabel5.Padding = 5;
            nameLabel5.BackgroundColor = Controller.Theme.RowColor;
            // The fifth Away label reads field 9, the last field used.
            tapButton = new TapGestureRecognizer();
            tapButton.Tapped += (s, e) =>
            {
                var k = Convert.ToInt32(idLabel.Text.Split(';')[9]);
                var player = k >= 0 ? League.GetPlayer(k, true) : (k < -1 ? League.GetPlayerFromPickId(-k, true) : null);

                if (player != null)
                {
                    Controller.Push(new PlayerCard(player, true), true);
                }
                else
                {
                    var r = League.RetiredList.FirstOrDefault(x => x.Id == Convert.ToInt32(idLabel.Text.Split(';')[9]));
                    if (r != null)
                    {
                        player = League.SaveFile.GetRetired(r.Year, r.Id);
                        if (player != null)
                        {
                            Controller.Push(new PlayerCard(player, true), true);
                        }
                        else
                        {
                            Controller.Notification("Player unavailable", NotificationType.Error);
                        }
                    }
                    else
                    {
                        Controller.Notification("Player unavailable", NotificationType.Error);
                    }
                }
            };
            nameLabel5.GestureRecognizers.Add(tapButton);

            var nameLabel6 = new CustomLabel();
            if (o == null)
            {
                nameLabel6.SetBinding(Label.TextProperty, new Binding("HomeOne"));
            }
            else
            {
                nameLabel6.Text = o.HomeOne;
            }
            
            nameLabel6.FontSize = Controller.Theme.TextSize;
            nameLabel6.HorizontalTextAlignment = TextAlignment.End;
            nameLabel6.VerticalTextAlignment = TextAlignment.Center;
            nameLabel6.HorizontalOptions = LayoutOptions.FillAndExpand;
            nameLabel6.TextColor = Controller.Theme.MainTextColor;
            nameLabel6.Padding = 5;
            nameLabel6.BackgroundColor = Controller.Theme.RowColor;
            // The first Home label reads field 0, so the Home ids come before the Away ids in
            // IdString.
            tapButton = new TapGestureRecognizer();
            tapButton.Tapped += (s, e) =>
            {
                var k = Convert.ToInt32(idLabel.Text.Split(';')[0]);
                var player = k >= 0 ? League.GetPlayer(k, true) : (k < -1 ? League.GetPlayerFromPickId(-k, true) : null);

                if (player != null)
                {
                    Controller.Push(new PlayerCard(player, true), true);
                }
                else
                {
                    var r = League.RetiredList.FirstOrDefault(x => x.Id == Convert.ToInt32(idLabel.Text.Split(';')[0]));
                    if (r != null)
                    {
                        player = League.SaveFile.GetRetired(r.Year, r.Id);
                        if (player != null)
                        {
                            Controller.Push(new PlayerCard(player, true), true);
                        }
                        else
                        {
                            Controller.Notification("Player unavailable", NotificationType.Error);
                        }
                    }
                    else
                    {
                        Controller.Notification("Player unavailable", NotificationType.Error);
                    }
                }
            };
            nameLabel6.GestureRecognizers.Add(tapButton);

            var nameLabel7 = new CustomLabel();
            if (o == null)
            {
                nameLabel7.SetBinding(Label.TextProperty, new Binding("HomeTwo"));
            }
            else
            {
                nameLabel7.Text = o.HomeTwo;
            }
            nameLabel7.FontSize = Controller.Theme.TextSize;
            nameLabel7.HorizontalTextAlignment = TextAlignment.End;
            nameLabel7.VerticalTextAlignment = TextAlignment.Center;
            nameLabel7.HorizontalOptions = LayoutOptions.FillAndExpand;
            nameLabel7.TextColor = Controller.Theme.MainTextColor;
            nameLabel7.BackgroundColor = Controller.Theme.AlternateRowColor;
            nameLabel7.Padding = 5;
            // The second Home label reads field 1.
            tapButton = new TapGestureRecognizer();
            tapButton.Tapped += (s, e) =>
            {
                var k = Convert.ToInt32(idLabel.Text.Split(';')[1]);
                var player = k >= 0 ? League.GetPlayer(k, true) : (k < -1 ? League.GetPlayerFromPickId(-k, true) : null);

                if (player != null)
                {
                    Controller.Push(new PlayerCard(player, true), true);
                }
                else
                {
                    var r = League.RetiredList.FirstOrDefault(x => x.Id == Convert.ToInt32(idLabel.Text.Split(';')[1]));
                    if (r != null)
                    {
                        player = League.SaveFile.GetRetired(r.Year, r.Id);
                        if (player != null)
                        {
                            Controller.Push(new PlayerCard(player, true), true);
                        }
                        else
                        {
                            Controller.Notification("Player unavailable", NotificationType.Error);
                        }
                    }
                    else
                    {
                        Controller.Notification("Player unavailable", NotificationType.Error);
                    }
                }
            };
            nameLabel7.GestureRecognizers.Add(tapButton);

            var nameLabel8 = new CustomLabel();
            if (o == null)
            {
                nameLabel8.SetBinding(Label.TextProperty, new Binding("HomeThree"));
            }
            else
            {
                nameLabel8.Text = o.HomeThree;
            }
            nameLabel8.FontSize = Controller.Theme.TextSize;
            nameLabel8.HorizontalTextAlignment = TextAlignment.End;
            nameLabel8.HorizontalOptions = LayoutOptions.FillAndExpand;
            nameLabel8.VerticalTextAlignment = TextAlignment.Center;
            nameLabel8.TextColor = Controller.Theme.MainTextColor;
            nameLabel8.Padding = 5;
            nameLabel8.BackgroundColor = Controller.Theme.RowColor;
            // The third Home label reads field 2.
            tapButton = new TapGestureRecognizer();
            tapButton.Tapped += (s, e) =>
            {
                var k = Convert.ToInt32(idLabel.Text.Split(';')[2]);
                var player = k >= 0 ? League.GetPlayer(k, true) : (k < -1 ? League.GetPlayerFromPickId(-k, true) : null);

                if (player != null)
                {
                    Controller.Push(new PlayerCard(player, true), true);
                }
                else
                {
                    var r = League.RetiredList.FirstOrDefault(x => x.Id == Convert.ToInt32(idLabel.Text.Split(';')[2]));
                    if (r != null)
                    {
                        player = League.SaveFile.GetRetired(r.Year, r.Id);
                        if (player != null)
                        {
                            Controller.Push(new PlayerCard(player, true), true);
                        }
                        else
                        {
                            Controller.Notification("Player unavailable", NotificationType.Error);
                        }
                    }
                    else
                    {
                        Controller.Notification("Player unavailable", NotificationType.Error);
                    }
                }
            };
            nameLabel8.GestureRecognizers.Add(tapButton);

            var nameLabel9 = new CustomLabel();
            if (o == null)
            {
                nameLabel9.SetBinding(Label.TextProperty, new Binding("HomeFour"));
            }
            else
            {
                nameLabel9.Text = o.HomeFour;
            }
            
            nameLabel9.FontSize = Controller.Theme.TextSize;
            nameLabel9.HorizontalTextAlignment = TextAlignment.End;
            nameLabel9.VerticalTextAlignment = TextAlignment.Center;
            nameLabel9.HorizontalOptions = LayoutOptions.FillAndExpand;
            nameLabel9.BackgroundColor = Controller.Theme.AlternateRowColor;
            nameLabel9.TextColor = Controller.Theme.MainTextColor;
            nameLabel9.Padding = 5;
            // The fourth Home label reads field 3.
            tapButton = new TapGestureRecognizer();
            tapButton.Tapped += (s, e) =>
            {
                var k = Convert.ToInt32(idLabel.Text.Split(';')[3]);
                var player = k >= 0 ? League.GetPlayer(k, true) : (k < -1 ? League.GetPlayerFromPickId(-k, true) : null);

                if (player != null)
                {
                    Controller.Push(new PlayerCard(player, true), true);
                }
                else
                {
                    var r = League.RetiredList.FirstOrDefault(x => x.Id == Convert.ToInt32(idLabel.Text.Split(';')[3]));
                    if (r != null)
                    {
                        player = League.SaveFile.GetRetired(r.Year, r.Id);
                        if (player != null)
                        {
                            Controller.Push(new PlayerCard(player, true), true);
                        }
                        else
                        {
                            Controller.Notification("Player unavailable", NotificationType.Error);
                        }
                    }
                    else
                    {
                        Controller.Notification("Player unavailable", NotificationType.Error);
                    }
                }
            };
            nameLabel9.GestureRecognizers.Add(tapButton);

            var nameLabel10 = new CustomLabel();
            if (o == null)
            {
                nameLabel10.SetBinding(Label.TextProperty, new Binding("HomeFive"));
            }
            else
            {
                nameLabel10.Text = o.HomeFive;
            }
            nameLabel10.FontSize = Controller.Theme.TextSize;
            nameLabel10.HorizontalTextAlignment = TextAlignment.End;
            nameLabel10.VerticalTextAlignment = TextAlignment.Center;
            nameLabel10.HorizontalOptions = LayoutOptions.FillAndExpand;
            nameLabel10.TextColor = Controller.Theme.MainTextColor;
            nameLabel10.Padding = 5;
            nameLabel10.BackgroundColor = Controller.Theme.RowColor;
            // The fifth Home label reads field 4.
            tapButton = new TapGestureRecognizer();
            tapButton.Tapped += (s, e) =>
            {
                var k = Convert.ToInt32(idLabel.Text.Split(';')[4]);
                var player = k >= 0 ? League.GetPlayer(k, true) : (k < -1 ? League.GetPlayerFromPickId(-k, true) : null);

                if (player != null)
                {
                    Controller.Push(new PlayerCard(player, true), true);
                }
                else
                {
                    var r = League.RetiredList.FirstOrDefault(x => x.Id == Convert.ToInt32(idLabel.Text.Split(';')[4]));
                    if (r != null)
                    {
                        player = League.SaveFile.GetRetired(r.Year, r.Id);
                        if (player != null)
                        {
                            Controller.Push(new PlayerCard(player, true), true);
                        }
                        else
                        {
                            Controller.Notification("Player unavailable", NotificationType.Error);
                        }
                    }
                    else
                    {
                        Controller.Notification("Player unavailable", NotificationType.Error);
                    }
                }
            };
            nameLabel10.GestureRecognizers.Add(tapButton);

            //Final Settings
            contentL.Children.Add(gridL);

            // Row one pairs AwayOne with HomeOne and has no visibility setting, so it shows for
            // every trade.
            var content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            content.Children.Add(nameLabel);
            content.Children.Add(nameLabel6);

            contentL.Children.Add(content);

            var content2 = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            // Rows two to five appear only when their VisibleTwo to VisibleFive flag is true,
            // which lets a small trade hide the empty pairs.
            if (o == null)
            {
                content2.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibleTwo"));
            }
            else
            {
                content2.IsVisible = o.VisibleTwo;
            }
            content2.Children.Add(nameLabel2);
            content2.Children.Add(nameLabel7);
            contentL.Children.Add(content2);

            var content3 = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            if (o == null)
            {
                content3.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibleThree"));
            }
            else
            {
                content3.IsVisible = o.VisibleThree;
            }
            content3.Children.Add(nameLabel3);
            content3.Children.Add(nameLabel8);
            contentL.Children.Add(content3);

            var content4 = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            if (o == null)
            {
                content4.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibleFour"));
            }
            else
            {
                content4.IsVisible = o.VisibleFour;
            }
            content4.Children.Add(nameLabel4);
            content4.Children.Add(nameLabel9);
            contentL.Children.Add(content4);

            var content5 = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            if (o == null)
            {
                content5.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibleFive"));
            }
            else
            {
                content5.IsVisible = o.VisibleFive;
            }
            content5.Children.Add(nameLabel5);
            content5.Children.Add(nameLabel10);
            contentL.Children.Add(content5);

            // Only the frame holding the grid and rows is added after the date. The id label and
            // date label were added first, so the id label sits at the top, hidden.
            vertL.Children.Add(contentF);

            return vertL;
        }

        /// <summary>
        /// Builds a ten-column skater stats table in the order of the given list. Rank is the
        /// 1-based position in that list, not a sort done here. playoffsStats chooses between the
        /// player's current-year playoff and regular-season stats for league. Skater IDs are stored
        /// in a list parallel to the rows.
        /// </summary>
        public static DataListView GetSkaterStatsListView(List<Skater> skaters, LeagueId league, bool showTeamLogo, bool playoffsStats, Color? headerBackgroundColor = null, Color? headerTextColor = null)
        {
            var itemList = new List<string[]>();
            var idList = new List<int>();
            int rank = 0;
            foreach (Skater x in skaters)
            {
                Stats s = null;
                if (playoffsStats)
                {
                    s = x.ThisYearStatsPlayoffs(league);
                }
                else
                {
                    s = x.ThisYearStats(league);
                }
                // Column order must match the header, widths, information texts and alignments
                // below. All five arrays have ten entries.
                itemList.Add(new string[] {
                                    (rank + 1).ToString(),
                                    x.ShortFirstName + x.LastName,
                                    s.GamePlayed.ToString(),
                                    s.Goal.ToString(),
                                    s.Assist.ToString(),
                                    s.Point.ToString(),
                                    s.Shot.ToString(),
                                    Conv.ToPlusMinus(s.PlusMinus),
                                    x.GetAverageTOI(s.TimeOnIce, s.GamePlayed),
                                    s.PenaltyMinutes.ToString()
                                });
                idList.Add(x.ID);
                rank++;
            }

            var header = new string[] {
                                "#",
                                "NAME",
                                "GP",
                                "G",
                                "A",
                                "P",
                                "S",
                                "+/-",
                                "TOI",
                                "PIM"
                            };

            // Rows alternate between the theme row and alternate-row colors; the element recycling
            // strategy is requested.
            var listView = new DataListView(itemList, header, Controller.Theme.RowColor, Controller.Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
            listView.Width = new int[] {
                                Controller.GetListWidth(ListWidth.DoubleStat),
                                Controller.GetListWidth(ListWidth.Name),
                                Controller.GetListWidth(ListWidth.DoubleStat),
                                Controller.GetListWidth(ListWidth.DoubleStat),
                                Controller.GetListWidth(ListWidth.DoubleStat),
                                Controller.GetListWidth(ListWidth.DoubleStat),
                                Controller.GetListWidth(ListWidth.TripleStat),
                                Controller.GetListWidth(ListWidth.TripleStat),
                                Controller.GetListWidth(ListWidth.TripleStat),
                                Controller.GetListWidth(ListWidth.TripleStat)
                            };
            // Header colors default to the active team's secondary color with white text unless
            // the caller passes its own.
            if (headerBackgroundColor == null)
            {
                listView.HeaderBackgroundColor = Controller.GetSecondaryColor(League.ActiveTeam);
            }
            else
            {
                listView.HeaderBackgroundColor = headerBackgroundColor.Value;
            }
            if (headerTextColor == null)
            {
                listView.HeaderTextColor = Color.White;
            }
            else
            {
                listView.HeaderTextColor = headerTextColor.Value;
            }
            // Row order and id order match, because both lists are filled in the same loop.
            listView.SetId(idList);

            listView.SetInformations(new List<string> {
                                "Rank",
                                "Name",
                                "Games Played",
                                "Goals",
                                "Assists",
                                "Points",
                                "Shots",
                                "Plus-Minus",
                                "Time on ice",
                                "Penalty minutes" });

            listView.TextAlignment = new TextAlignment[]
            {

                                TextAlignment.Center,
                                TextAlignment.Start,
                                TextAlignment.Center,
                                TextAlignment.Center,
                                TextAlignment.Center,
                                TextAlignment.Center,
                                TextAlignment.Center,
                                TextAlignment.Center,
                                TextAlignment.Center,
                                TextAlignment.Center
            };

            return listView;
        }

        public static void ScrollViewScroll(ScrollView scrollView, StackLayout content, float y)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Moves the view up by eight units per unit of y: a positive y lowers ScrollY. The
                // result is clamped below at 0 and above at content height minus view height.
                // Example: ScrollY 100 and y 5 give 60. The scroll runs on the main thread without
                // animation.
                scrollView.ScrollToAsync(scrollView.ScrollX, Math.Min(content.Height - scrollView.Height, Math.Max(0, scrollView.ScrollY - y * 8)), false);
            });
        }

        public static void ScrollViewScrollX(DataListView listview, StackLayout content, float x)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Horizontal version for a DataListView's inner ScrollView, where a positive x
                // moves right by eight units per unit. Example: ScrollX 50 and x 2.5 give 70,
                // limited to content width minus view width and never below 0.
                listview.ScrollView.ScrollToAsync(Math.Min(content.Width - listview.ScrollView.Width, Math.Max(0, listview.ScrollView.ScrollX + x * 8)), listview.ScrollView.ScrollY, false);
            });
        }

        public static void ScrollViewScrollX(ScrollView scrollview, StackLayout content, float x)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Same horizontal clamp and eight-unit step applied to a plain ScrollView, keeping
                // its current vertical offset.
                scrollview.ScrollToAsync(Math.Min(content.Width - scrollview.Width, Math.Max(0, scrollview.ScrollX + x * 8)), scrollview.ScrollY, false);
            });
        }
    }
}
