/*
 * Displays one inbox message as a page. The constructor stores the message, builds the XAML
 * controls, calls the inherited Render and then marks the message opened. After that it fills two
 * stacks: stkArtifact gets the related trade for trade messages, and stkActions gets badges that
 * open other pages. Badges come from the message's action strings. TRADE and DRAFT badges are left
 * out when the league's current day does not allow them.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LANTALIO.Control;
using LANTALIO.Visual;
using LANTALIO.Enumerable;
using LANTALIO.Lists;
using LANTALIO.Renderer;
using Hockey_Legacy_2.Model;
using HLMCore.Model;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InboxMessage : HLMPage
    {
        Message Message { get; set; }

        public InboxMessage(Message m) : base(true)
        {
            Message = m;
            // InitializeComponent creates the named controls (lblFrom, stkActions and so on), so
            // every step that touches them must run after it.
            InitializeComponent();
            Render();
            m.Open();
            SetArtifact();
            SetActions();
        }

        public override void SetColors()
        {
            layout.BackgroundColor = Theme.ItemColor;
            stkHeader.BackgroundColor = Theme.ItemColor;
            stkTitle.BackgroundColor = Theme.ItemColor;
            lblFrom.TextColor = Theme.MainTextColor;
            lblTitle.TextColor = Theme.MainTextColor;
            lblContent.TextColor = Theme.MainTextColor;
            lblTo.TextColor = Theme.LightTextColor;
            sep1.BackgroundColor = Theme.SeparatorColor;
            imgMessage.BackgroundColor = Controller.GetPrimaryColor(this.UserTeam);
            imgMessage.Source = Controller.GetTeamLogo(this.UserTeam, ImageSize.Medium, false);
            imgMessage.ClearColor();
        }

        public override void SetText()
        {
            Title = Message.From;
            Controller.SetTitle(Message.From);
            lblFrom.Text = Message.From;
            // The recipient line always shows the user's team city, not a value from the message.
            lblTo.Text = $"To: {UserTeam.CityName}";
            lblTitle.Text = Message.Title;
            lblContent.Text = Message.Content;
        }

        private void SetArtifact()
        {
            if (Message.Type == EmailType.MajorTrade || Message.Type == EmailType.MinorTrade)
            {
                // FirstOrDefault returns null when no trade history entry has the message's
                // ArtifactId, and the null check then skips the artifact.
                var a = Hockey_Legacy_2.Model.League.TradeHistory.FirstOrDefault(x => x.Id == Message.ArtifactId);
                if (a != null)
                {
                    var h = new TradeHistoryHolder(a, null);
                    stkArtifact.Children.Add(LayoutFactory.GetTradeHistoryItem(h));
                }
            }
        }
        private void SetActions()
        {
            if (Message.Type == EmailType.MajorTrade || Message.Type == EmailType.MinorTrade)
            {
                // Trade messages get this badge before any action badges, so it comes first in
                // stkActions.
                var tradeHistoryBadge = new Badge() { Text = "TRADE HISTORY" };
                tradeHistoryBadge.Build();
                stkActions.Children.Add(tradeHistoryBadge);
                LayoutFactory.SetPress(tradeHistoryBadge, () =>
                {
                    Controller.Push(new TradeHistory(), true);
                });
            }
            if (Message.Actions != null)
            {
                foreach (var s in Message.Actions)
                {
                    // Badges are shown by default, so an action string matching no case below
                    // still gets a badge, just with no press handler.
                    bool display = true;
                    var badge = new Badge() { Text = s };
                    badge.Build();
                    if (s == "PROSPECTS")
                        LayoutFactory.SetPress(badge, () => Controller.Push(new Prospect(), true));
                    else if (s == "SCOUTING STAFF")
                        LayoutFactory.SetPress(badge, () => Controller.Push(new Staff(1), true));
                    else if (s == "TRADE")
                    {
                        // A TRADE badge is shown only when today's Trade flag is set; otherwise it
                        // is dropped.
                        if (League.Today.Trade)
                            LayoutFactory.SetPress(badge, () => Controller.Push(new Trade(false), true));
                        else
                            display = false;
                    }    
                    else if (s == "DRAFT")
                    {
                        // A DRAFT badge needs both a draft day and an unfinished draft, so it
                        // disappears once DraftDone is set.
                        if (League.Today.Draft && !League.DraftDone)
                            LayoutFactory.SetPress(badge, () => Controller.ForcePush(new Draft(true, (Team)null, 0), true));
                        else
                            display = false;
                    }

                    if (display)
                        stkActions.Children.Add(badge);
                }
            }
        }

        /// <summary>
        /// Left empty, so this page adds no images, gestures or toolbar items of its own.
        /// </summary>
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
