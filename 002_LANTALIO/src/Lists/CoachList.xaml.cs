/*
 * Shows every coach in the league as a sortable table, best Overall first, narrowed by a coaching
 * role and by contract state (all, unemployed, employed) through a filter bottom sheet. The
 * constructor creates the contract badges before Build, because Build hands them to the filter
 * sheet and ends by calling Filter, which reads them by index. Build turns each coach into 15 text
 * cells plus per-cell images, colors and font weights, then wires taps, long presses and header
 * sorting. SetGameController has to run after Build, since it binds controller input to the
 * ListView that Build creates. Refresh repeats both steps after an offer is accepted from a coach
 * card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANTALIO.Control;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.View;
using LANTALIO.Visual;
using HLMCore.Model;
using Hockey_Legacy_2.Model;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static LANTALIO.Control.Controller;
using static LANTALIO.Control.LayoutFactory;
using LANTALIO.Enumerable;
using Hockey_Legacy_2.Enumerable;
using Color = Xamarin.Forms.Color;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.Lists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CoachList : HLMPage
    {
        /// <summary>
        /// Replaced by a new table on every Build; the game controller, the filter and the tap
        /// handlers all act on the current instance.
        /// </summary>
        private DataListView ListView { get; set; }
        private BottomSheet FilterBottom { get; set; }
        private Action OnOfferAccepted { get; set; }

        /// <summary>
        /// Null means any role. ChangeCategory sets it and Filter reads it.
        /// </summary>
        private CoachingRole? ActiveRoleFilter { get; set; }

        /// <summary>
        /// Badges for ALL, Unemployed and Employed, in that order. Filter checks indexes 0, 1 and 2
        /// in turn and uses the first active one.
        /// </summary>
        private List<Badge> Contracts { get; set; }

        public CoachList(Action onOfferAccepted) : base(false)
        {
            InitializeComponent();
            OnOfferAccepted = onOfferAccepted;
            Render();
            ActiveRoleFilter = null;
            // These must exist before Build, which passes them to the filter sheet and calls
            // Filter.
            Contracts = SetBadgeList(new string[] { "ALL", "Unemployed", "Employed" });
            // Unemployed starts active, so the first Filter call shows only coaches without a
            // team.
            Contracts[1].SetActive(true);
            Build();
            // Comes after Build because it reads ListView.ScrollView and registers the table's
            // rows.
            SetGameController();
        }

        private void SetGameController()
        {
            GameControllerArray.ScrollView = ListView.ScrollView;
            GameControllerArray.AddListview(ListView, true);

            // X runs the long-press action of the selected cell, which opens its coach card, but
            // only when that cell is a RowItem.
            ButtonX = () =>
            {
                var rowItem = GameControllerArray.Get();
                if ((rowItem?.GetType() == typeof(RowItem)))
                {
                    ((RowItem)rowItem).OnLongClick.Invoke();
                }
            };
            // Either trigger clicks the secondary selection when it is a CustomLabel. The left
            // flag is not used.
            Trigger = (left) =>
            {
                var coachItem = GameControllerArray.SecondaryGet();
                if ((coachItem?.GetType() == typeof(CustomLabel)))
                {
                    ((CustomLabel)coachItem).OnClick.Invoke();
                }
            };
            // The left stick scrolls the table sideways inside listContainer.
            LeftThumbStick = (x, y) => { Control.LayoutFactory.ScrollViewScrollX(ListView, listContainer, x); };
        }

        public void Build()
        {
            // Clearing first keeps a Refresh from placing a second table under the old one.
            listContainer.Children.Clear();
            SetTitle();
            var r = new List<string[]>();
            var imgs = new List<string[]>();
            var ids = new List<int>();
            // There are 15 columns. Every per-row array below (cells, images, colors, fonts) is
            // indexed by these positions. Column 0 has no header and holds the row number.
            var labels = new string[] {"", "NAME", "AGE", "ROLE", "STYLE", "CONTRACT", "INTEREST", "OVR", "OFF","DEF","GOA","PP","PK","DEV","MATCH" };
            var colors = new List<Color[]>();
            var fa = new List<FontAttributes[]>();
            // Counts rows in Overall-descending order. The count goes into column 0 and matches
            // the row's position in ids.
            var i = 0;
            foreach (var c in League.CoachList.OrderByDescending(x => x.Overall))
            {
                // The ROLE column shows EmployedRole for employed coaches and Role otherwise.
                // MATCH is the fit with the user team's status and play style, shown as a percent.
                r.Add(new []
                {
                    i.ToString(),
                    " " + c.ShortName,
                    c.Age.ToString(),
                    Controller.GetCoachingRoleString(c.Employed ? c.EmployedRole : c.Role),
                    Controller.GetPlayStyleString(c.Style),
                    c.GetAskingContractString(),
                    c.TeamInterest.ToString(),
                    c.OverallString(),
                    c.ToLetter(c.Offense),
                    c.ToLetter(c.Defense),
                    c.ToLetter(c.Goaltending),
                    c.ToLetter(c.PowerPlay),
                    c.ToLetter(c.PenaltyKill),
                    c.ToLetter(c.Development),
                    c.GetMatch(UserTeam.Status, UserTeam.PlayStyle) + "%",
                });
                // The index in ids equals i, which lets ListView.GetId turn a row number back into
                // a coach id.
                ids.Add(c.Id);

                var color = LayoutFactory.GenerateTextColorArray(labels.Length);
                var attributes = LayoutFactory.GenerateFontAttributeArray(labels.Length, FontAttributes.None);

                // Only index 1 is filled: the team logo, and only for employed coaches. Filter
                // tells employed from unemployed rows by whether Images[1] is empty.
                var imgsRow = new[] { "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
                if (c.Employed)
                {
                    imgsRow[1] = Controller.GetTeamLogo(League.GetTeam(c.TeamId), ImageSize.Small);
                }
                imgs.Add(imgsRow);

                // OVR color: 7 and up (9 included) is High, 4 to 6 is Medium, anything lower is
                // Poor. For example, Overall 5 gets the Medium color.
                if (c.Overall == 9)
                {
                    color[7] = Controller.GetColor(Motivation.High);
                }
                else if (c.Overall >= 7)
                {
                    color[7] = Controller.GetColor(Motivation.High);
                }
                else if (c.Overall >= 4)
                {
                    color[7] = Controller.GetColor(Motivation.Medium);
                }
                else if (c.Overall >= 1)
                {
                    color[7] = Controller.GetColor(Motivation.Poor);
                }
                else
                {
                    color[7] = Controller.GetColor(Motivation.Poor);
                }
                attributes[7] = FontAttributes.Bold;

                // Attribute j colors column 8+j, so the first six values land on OFF through DEV.
                // The thresholds are 6 and up High, 4 to 5 Medium, lower Poor. For example, an
                // attribute of 7 is High and 3 is Poor.
                for (var j = 0; j < c.Attributes.Length; j++)
                {
                    if (c.Attributes[j] >= 8)
                    {
                        color[8 + j] = Controller.GetColor(Motivation.High);
                    }
                    else if (c.Attributes[j] >= 6)
                    {
                        color[8 + j] = Controller.GetColor(Motivation.High);
                    }
                    else if (c.Attributes[j] >= 4)
                    {
                        color[8 + j] = Controller.GetColor(Motivation.Medium);
                    }
                    else if (c.Attributes[j] >= 2)
                    {
                        color[8 + j] = Controller.GetColor(Motivation.Poor);
                    }
                    else
                    {
                        color[8 + j] = Controller.GetColor(Motivation.Poor);
                    }
                    attributes[8 + j] = FontAttributes.Bold;
                }

                colors.Add(color);
                fa.Add(attributes);

                i++;
            }
            // Column 0 gets width 0, so the row number that taps rely on stays hidden. The width
            // and alignment arrays follow the 15 labels in order.
            ListView = new DataListView(r, labels, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement)
            {
                Width = new []
                {
                    0,
                    GetListWidth(ListWidth.Name),
                    GetListWidth(ListWidth.DoubleStat),
                    GetListWidth(ListWidth.TripleStat),
                    GetListWidth(ListWidth.TripleStat),
                    GetListWidth(ListWidth.Contract),
                    GetListWidth(ListWidth.Six),
                    GetListWidth(ListWidth.DoubleStat),
                    GetListWidth(ListWidth.DoubleStat),
                    GetListWidth(ListWidth.DoubleStat),
                    GetListWidth(ListWidth.DoubleStat),
                    GetListWidth(ListWidth.DoubleStat),
                    GetListWidth(ListWidth.DoubleStat),
                    GetListWidth(ListWidth.DoubleStat),
                    GetListWidth(ListWidth.TripleStat) 
                },
                TextAlignment = new []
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
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                    TextAlignment.Center,
                }
            };
            // Loads the coach ids that GetId returns for a row number.
            ListView.SetId(ids);
            ListView.AddImages(imgs);
            ListView.TextColor = colors;
            ListView.FontAttributes = fa;
            // Longer column names, one per label position.
            ListView.SetInformations(new List<string>()
            {
                "",
                "Name",
                "Age",
                "Role",
                "Style",
                "Contract",
                "Interest",
                "Overall",
                "Offense",
                "Defense",
                "Goaltending",
                "Power play",
                "Penalty kill",
                "Development",
                "Match"
            });
            // A long press opens the card of any coach. A tap runs the offer check first.
            ListView.LongPress = LongPress;
            ListView.Press = ListView_ItemTapped;
            ListView.Build();
            // Each header sorts only its own column, using the kind that fits its content: name,
            // number, text, salary, letter or percent. Column 0 has no header click.
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.ShortName, 1); }, 1);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Number, 2); }, 2);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Text, 3); }, 3);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Text, 4); }, 4);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.SalaryYear, 5); }, 5);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Text, 6); }, 6);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Letter, 7); }, 7);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Letter, 8); }, 8);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Letter, 9); }, 9);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Letter, 10); }, 10);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Letter, 11); }, 11);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Letter, 12); }, 12);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Letter, 13); }, 13);
            ListView.AddHeaderClick(() => { ListView.OrderBy(Order.Percent, 14); }, 14);

            listContainer.Children.Add(ListView);

            // The sheet gets the same Contracts badges and both callbacks, so Filter reads the
            // Active state set in the sheet.
            FilterBottom = new BottomSheet(LayoutFactory.GetCoachFilter(new List<List<Badge>>() {Contracts}, ChangeCategory,
                Filter));
            // Applies the current role and contract settings to the new table.
            Filter();
        }

        async void ListView_ItemTapped(object o)
        {
            // The tapped cell's text is parsed as the hidden row number, and GetId maps it back to
            // the coach id.
            var id = Convert.ToInt32(((IOnClick)o).Text);
            var coach = League.GetCoach(ListView.GetId(id));
            if (!coach.Employed)
            {
                // An unemployed coach's card opens only when Verification.CheckCoaches returns Ok.
                // Otherwise an error popup shows the message for that response with the coach's
                // name.
                var off = Verification.CheckCoaches(coach, UserTeam);
                if (off == Response.Ok)
                    Push(new CoachCard(coach, () =>
                    {
                        // After an accepted offer, the owner is told first, then the table is
                        // rebuilt so the coach shows the new contract state.
                        OnOfferAccepted?.Invoke();
                        Refresh();
                    }), true);
                else
                {
                    await PopupNavigation.Instance.PushAsync(
                        new Notification(Controller.GetMessage(off, coach.ShortName), NotificationType.Error));
                }
            }
            else Push(new CoachCard(coach), true);
        }

        async void LongPress(object o)
        {
            // The same row lookup as a tap, but the card opens without the verification check.
            var id = Convert.ToInt32(((IOnClick) o).Text);
            Push(new CoachCard(League.GetCoach(ListView.GetId(id))), true);
        }

        public override void SetColors()
        {
            stk.BackgroundColor = Theme.ContentColor;
        }

        public void SetTitle()
        {
            Title = "Coaches";
            Controller.SetTitle(Title);
        }

        public override void SetText()
        {
            SetTitle();
        }

        public override void SetImages()
        {
        }

        public override void SetGestures()
        {
        }

        public override void SetToolbar()
        {
            InitToolbar();
            AddToolbarItem("Filter", "icfilter.png", async () =>
            {
                await Controller.PushNotification(FilterBottom);
            });
        }

        private void Refresh()
        {
            Build();
            SetGameController();
        }

        /// <summary>
        /// Category 0 clears the role filter and 1 to 3 pick a role. Any other value leaves the
        /// filter unchanged. The list is not filtered again here.
        /// </summary>
        private void ChangeCategory(int cat)
        {
            switch (cat)
            {
                case 0:
                    ActiveRoleFilter = null;
                    break;
                case 1:
                    ActiveRoleFilter = CoachingRole.MajorHeadCoach;
                    break;
                case 2:
                    ActiveRoleFilter = CoachingRole.MajorAssistantCoach;
                    break;
                case 3:
                    ActiveRoleFilter = CoachingRole.MinorHeadCoach;
                    break;
            }
        }

        private void Filter()
        {
            // With a role set, a row matches when its ROLE cell equals that role's display string,
            // so employed coaches match on their current role. With no role set, any row with
            // non-empty role text is kept.
            Predicate<RowItem> role;
            if (ActiveRoleFilter.HasValue)
                role = x => { return x.Text[3] == (ActiveRoleFilter.HasValue ? Controller.GetCoachingRoleString(ActiveRoleFilter.Value) : null); };
            else
                role = x => { return (x.Text[3] != ""); };
            // ALL tests the name cell, and every name built here starts with a space, so all rows
            // pass it. Unemployed and Employed test whether the team-logo slot is empty.
            Predicate<RowItem> images = null;
            if (Contracts[0].Active)
                images = x => { return x.Text[1] != ""; };
            else if (Contracts[1].Active)
                images = x => { return x.Images[1] == ""; };
            else if (Contracts[2].Active)
                images = x => { return x.Images[1] != ""; };

            // With no contract badge active, only the role test applies.
            if (images == null)
            {
                ListView.FilterBy(x => role(x));
                return;
            }

            ListView.FilterBy(x => (role(x) &&
                                    images(x)));
        }
    }
}
