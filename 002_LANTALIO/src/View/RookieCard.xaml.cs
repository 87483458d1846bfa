/*
 * Shows one rookie prospect's card: name, age, draft projection, measurements, scout, and ratings
 * revealed step by step by per-field visibility flags and scouting tier. The constructor stores
 * the rookie before building the page, then wires controller input: the left stick scrolls, and
 * the X button toggles the watchlist. A header tap also toggles the watchlist, and both paths go
 * through SetOnWatchList, which adds or removes based on whether the rookie's ID is already
 * listed. The page tints the toolbar with the rookie's country color while it is shown and resets
 * it when it disappears.
 */
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Visual;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RookieCard : HLMPage
    {

        /// <summary>
        /// The prospect displayed; every override and handler below reads it.
        /// </summary>
        private Rookie Rookie { get; set; }

        /// <summary>
        /// Handed to the horizontal scroll helper, together with stkStats, when the stick is pushed
        /// sideways.
        /// </summary>
        private Renderer.DataListView Listview { get; set; }

        public RookieCard(Rookie rookie) : base(true)
        {
            // Assigned before InitializeComponent and Render, so that anything those calls trigger
            // can already read Rookie.
            Rookie = rookie;

            InitializeComponent();
            Render();

            SetSeasonStats();
            SetHistory();

            // Horizontal deflection of at least 0.5 in either direction scrolls the stats
            // sideways, and smaller deflection scrolls vertically by y. For example, x = 0.3, y =
            // -0.9 scrolls vertically, while x = -0.6 scrolls the stats even when y is large.
            this.LeftThumbStick = (x, y) =>
            {
                if (Math.Abs(x) >= 0.5f)
                {
                    LayoutFactory.ScrollViewScrollX(Listview, stkStats, x);
                }
                else
                {
                    LayoutFactory.ScrollViewScroll(sv, xLayout, y);
                }
            };

            this.ButtonX = () =>
            {
                // Passes the current membership, matched by ID, so true makes SetOnWatchList
                // remove the rookie and false makes it add him.
                this.SetOnWatchList(League.WatchList.Count(x => x.ID == Rookie.ID) > 0);
            };

        }

        public override void SetColors()
        {
            xLayout.BackgroundColor = Theme.ContentColor;
            stkStatsHeader.BackgroundColor = Controller.GetColor(Rookie.Country);

            lblHeightWeight.TextColor = Theme.LightTextColor;

            // All five tier blocks are first reset to the neutral color, then the cumulative
            // checks below fill the first Tier blocks with the country color. Tier 3 colors blocks
            // 1 to 3 and leaves 4 and 5 neutral, and tier 0 or below leaves all five neutral.
            stkTier1.BackgroundColor = Theme.DrawerSelectedColor;
            stkTier2.BackgroundColor = Theme.DrawerSelectedColor;
            stkTier3.BackgroundColor = Theme.DrawerSelectedColor;
            stkTier4.BackgroundColor = Theme.DrawerSelectedColor;
            stkTier5.BackgroundColor = Theme.DrawerSelectedColor;

            if (Rookie.Tier >= 1)
            {
                stkTier1.BackgroundColor = Controller.GetColor(Rookie.Country);
            }
            if (Rookie.Tier >= 2)
            {
                stkTier2.BackgroundColor = Controller.GetColor(Rookie.Country);
            }
            if (Rookie.Tier >= 3)
            {
                stkTier3.BackgroundColor = Controller.GetColor(Rookie.Country);
            }
            if (Rookie.Tier >= 4)
            {
                stkTier4.BackgroundColor = Controller.GetColor(Rookie.Country);
            }
            if (Rookie.Tier >= 5)
            {
                stkTier5.BackgroundColor = Controller.GetColor(Rookie.Country);
            }

            sv.BackgroundColor = Theme.ContentColor;
            frameInfo.BackgroundColor = Theme.ItemColor;
            frameInfo.BorderColor = Theme.SeparatorColor;

            frameScout.BackgroundColor = Theme.ItemColor;
            frameScout.BorderColor = Theme.SeparatorColor;

            lblName.TextColor = Theme.MainTextColor;
            lblDescription.TextColor = Theme.LightTextColor;
            lblScouted.TextColor = Theme.LightTextColor;
            lblTier1.TextColor = Theme.LightTextColor;
            lblTier2.TextColor = Theme.LightTextColor;
            lblTier3.TextColor = Theme.LightTextColor;
            lblTier4.TextColor = Theme.LightTextColor;
            lblTier5.TextColor = Theme.LightTextColor;
            lblInfoHelp.TextColor = Theme.LightTextColor;
            lblScout.TextColor = Theme.MainTextColor;
            lblHanded.TextColor = Theme.LightTextColor;
            lblPlayertype.TextColor = Theme.LightTextColor;
            lblOffense.TextColor = Theme.LightTextColor;
            lblDefense.TextColor = Theme.LightTextColor;
            lblMotivation.TextColor = Theme.LightTextColor;
            lblDiscipline.TextColor = Theme.LightTextColor;
            lblInjury.TextColor = Theme.LightTextColor;
            lblProjected.TextColor = Theme.LightTextColor;

            lblHandedUnlock.TextColor = Theme.LightTextColor;
            lblPlayertypeUnlock.TextColor = Theme.LightTextColor;
            lblOffenseUnlock.TextColor = Theme.LightTextColor;
            lblDefenseUnlock.TextColor = Theme.LightTextColor;
            lblMotivationUnlock.TextColor = Theme.LightTextColor;
            lblDisciplineUnlock.TextColor = Theme.LightTextColor;
            lblInjuryUnlock.TextColor = Theme.LightTextColor;
            lblProjectedUnlock.TextColor = Theme.LightTextColor;

            lblHistory.TextColor = Theme.MainTextColor;
            frameHistory.BorderColor = Theme.SeparatorColor;
            frameHistory.BackgroundColor = Theme.ItemColor;

            stkStats.BackgroundColor = Theme.ContentColor;

            frameStats.BackgroundColor = Theme.ItemColor;

            // The roster face is used only when FacePath is non-empty and the resolved file exists
            // under the roster root. Otherwise the fake face pack under Documents is used, if a
            // pack is loaded and FaceId is set. If neither holds, imgFace keeps whatever source it
            // already had.
            if (Rookie.FacePath != "" && File.Exists(League.ActiveRoster.RootPath + League.ActiveRoster.GetFace(Rookie.GetFaceId(), true)))
            {
                imgFace.Source = League.ActiveRoster.RootPath + League.ActiveRoster.GetFace(Rookie.GetFaceId(), true);
                imgFace.HeightRequest = 100;
                imgFace.WidthRequest = 100;
                imgFace.Aspect = Aspect.AspectFit;
            }
            else if (League.FakeFacePack != null && !string.IsNullOrEmpty(Rookie.FaceId))
            {
                imgFace.Source = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/Facepack/fakefacepack/" + Rookie.FaceId;
                imgFace.HeightRequest = 100;
                imgFace.WidthRequest = 100;
                imgFace.Aspect = Aspect.AspectFit;
            }
        }

        public override void SetText()
        {
            Title = Rookie.FirstName + " " + Rookie.LastName;
            Controller.SetTitle(Title);

            lblName.Text = Rookie.FirstName + " " + Rookie.LastName;

            // Draft details appear only while DraftEligibility is at least League.Year. The shown
            // draft value is one higher, so eligibility 5 in year 5 displays "Draft: 6".
            if (Rookie.DraftEligibility >= League.Year)
            {
                lblDescription.Text = Rookie.Position.ToString() + " | Age: " + Rookie.Age.ToString()
                    + " | Draft: " + (Rookie.DraftEligibility + 1).ToString() + " | Projection: " + Rookie.DraftClass.ToString();
            }
            else
            {
                lblDescription.Text = Rookie.Position.ToString() + " | Age: " + Rookie.Age.ToString();
            }

            lblHeightWeight.Text = "Height: " + Rookie.GetHeight(League.GameConfig.ImperialSystem)
                + " | Weight: " + Rookie.GetWeight(League.GameConfig.ImperialSystem);

            // The scouted label is written only when a scout is found; otherwise it keeps its XAML
            // text.
            string temp = GetScoutName();
            if (temp != "")
            {
                lblScouted.Text = "Scouted by " + temp;
            }

            // A visibility value of -1 means hidden, and any other value reveals the field and
            // hides its unlock hint.
            if (Rookie.VisibleHandeness > -1)
            {
                lblHanded.Text = "Handed: " + (Rookie.Handed == Handed.L ? "Left" : "Right");
                lblHandedUnlock.IsVisible = false;
            }

            if (Rookie.VisiblePlayerType > -1)
            {
                lblPlayertype.Text = "Playertype: " + Rookie.PlayerType.ToString();
                lblPlayertypeUnlock.IsVisible = false;
            }

            // For injury this only hides the hint; the badge itself is filled at the end of this
            // method.
            if (Rookie.VisibleInjury > -1)
            {
                lblInjuryUnlock.IsVisible = false;
            }

            // Goalies reuse the offense label to show an overall rating and hide both defense
            // labels.
            if (Rookie.Position == Position.G)
            {
                lblDefense.IsVisible = false;
                lblDefenseUnlock.IsVisible = false;

                // "???" is shown while VisibleOffense is -1. Below tier 4 the text is a ten-point
                // range starting at OffenseRange (60 shows "60-70"), and from tier 4 on it is the
                // exact OOffense.
                lblOffense.Text = "Overall: " + (Rookie.VisibleOffense == -1 ? "???" : Rookie.Tier < 4 ? Rookie.OffenseRange.ToString() + "-" + (Rookie.OffenseRange + 10).ToString() : Rookie.OOffense.ToString());
                // Tiers 2 and 3 get the tier-4 message, and every other tier gets "Unlock at tier
                // 2". From tier 4 on, the hint is hidden just below anyway.
                lblOffenseUnlock.Text = Rookie.Tier < 4 && Rookie.Tier >= 2 ? "Unlock precise stats at tier 4" : "Unlock at tier 2";
                if (Rookie.Tier >= 4)
                {
                    lblOffenseUnlock.IsVisible = false;
                }
                // The projected overall is revealed only at tier 5 or higher.
                if (Rookie.Tier >= 5)
                {
                    lblProjectedUnlock.IsVisible = false;
                    lblProjected.Text = "Projected Overall: " + (Rookie.ProjectedOverall).ToString();
                }
            }
            else
            {
                // Skaters use the same hidden, range, and exact scheme for offense and defense
                // separately.
                lblOffense.Text = "Offense: " + (Rookie.VisibleOffense == -1 ? "???" : Rookie.Tier < 4 ? Rookie.OffenseRange.ToString() + "-" + (Rookie.OffenseRange + 10).ToString() : Rookie.OOffense.ToString());
                lblOffenseUnlock.Text = Rookie.Tier < 4 && Rookie.Tier >= 2 ? "Unlock precise stats at tier 4" : "Unlock at tier 2";

                lblDefense.Text = "Defense: " + (Rookie.VisibleDefense == -1 ? "???" : Rookie.Tier < 4 ? Rookie.DefenseRange.ToString() + "-" + (Rookie.DefenseRange + 10).ToString() : Rookie.ODefense.ToString());
                lblDefenseUnlock.Text = Rookie.Tier < 4 && Rookie.Tier >= 2 ? "Unlock precise stats at tier 4" : "Unlock at tier 2";

                if (Rookie.Tier >= 4)
                {
                    lblOffenseUnlock.IsVisible = false;
                    lblDefenseUnlock.IsVisible = false;
                }
                if (Rookie.Tier >= 5)
                {
                    lblProjectedUnlock.IsVisible = false;
                    lblProjected.Text = "Projected Overall: " + (Rookie.ProjectedOverall).ToString();
                }
            }

            // Hidden badges show "???" in neutral colors. Revealed badges show the value on a
            // color chosen from it and hide the unlock hint.
            if (Rookie.VisibleMotivation == -1)
            {
                badgeMotivation.Text = "???";
                badgeMotivation.TextColor = Theme.LightTextColor;
                badgeMotivation.BackgroundColor = Theme.ItemColor;
            }
            else
            {
                badgeMotivation.Text = Rookie.Motivation.ToString();
                badgeMotivation.TextColor = Xamarin.Forms.Color.White;
                badgeMotivation.BackgroundColor = Controller.GetColor(Rookie.Motivation);
                lblMotivationUnlock.IsVisible = false;
            }

            if (Rookie.VisibleDiscipline == -1)
            {
                badgeDiscipline.Text = "???";
                badgeDiscipline.TextColor = Theme.LightTextColor;
                badgeDiscipline.BackgroundColor = Theme.ItemColor;
            }
            else
            {
                badgeDiscipline.Text = Rookie.Discipline.ToString();
                badgeDiscipline.TextColor = Xamarin.Forms.Color.White;
                badgeDiscipline.BackgroundColor = Controller.GetColor(Rookie.Discipline);
                lblDisciplineUnlock.IsVisible = false;
            }

            if (Rookie.VisibleInjury == -1)
            {
                badgeInjury.Text = "???";
                badgeInjury.TextColor = Theme.LightTextColor;
                badgeInjury.BackgroundColor = Theme.ItemColor;
            }
            else
            {
                // InjuryResistance is floored, cast to Motivation and stepped up one value, so it
                // reuses Motivation's names and color mapping. For example, 2.7 floors to 2 and
                // displays the Motivation whose value is 3.
                badgeInjury.Text = ((Motivation)(int)Math.Floor(Rookie.InjuryResistance) + 1).ToString();
                badgeInjury.TextColor = Xamarin.Forms.Color.White;
                badgeInjury.BackgroundColor = Controller.GetColor(((Motivation)(int)Math.Floor(Rookie.InjuryResistance) + 1));
            }
        }

        /// <summary>
        /// Scans the user team's scouts in list order and returns "First Last" of the first scout
        /// whose Prospect IDs include this rookie. It returns "" when none match. The inner break
        /// leaves only the ID loop, so the retVal check is what stops the outer scan.
        /// </summary>
        private string GetScoutName()
        {
            string retVal = "";
            foreach (HLMCore.Model.Scout scout in UserTeam.ScoutList)
            {
                foreach (int i in scout.Prospect)
                {
                    if (i == Rookie.ID)
                    {
                        retVal = scout.Firstname + " " + scout.Lastname;
                        break;
                    }
                }
                if (retVal != "")
                {
                    break;
                }
            }
            return retVal;
        }

        public override void SetImages()
        {
            imgFlag.Source = Controller.GetFlag(Rookie.Country, ImageSize.Large);

            // A filled star is shown when any watchlist entry has this rookie's ID, and an outline
            // star otherwise.
            imgWatchList.Source = League.WatchList.Count(x => x.ID == Rookie.ID) > 0 ? "icstarw2x.png" : "icstarwo2x.png";
        }

        public override void SetGestures()
        {
            // Tapping the header toggles the watchlist exactly as the X button does.
            TapGestureRecognizer gest1 = new TapGestureRecognizer();
            gest1.Tapped += (s, e) =>
            {
                this.SetOnWatchList(League.WatchList.Count(x => x.ID == Rookie.ID) > 0);
            };
            gridHeader.GestureRecognizers.Add(gest1);
        }

        public override void SetToolbar()
        {
        }

        /// <summary>
        /// "on" means the rookie is currently listed, so the call flips that state. The icon is
        /// swapped first, then the list is changed, then a success popup is pushed without being
        /// awaited.
        /// </summary>
        private void SetOnWatchList(bool on)
        {
            if (on)
            {
                imgWatchList.Source = "icstarwo2x.png";
                League.WatchList.Remove(Rookie);
                PopupNavigation.Instance.PushAsync(new Notification(Rookie.ShortFirstName + Rookie.LastName + " removed from watchlist", NotificationType.Success), true);
            }
            else
            {
                imgWatchList.Source = "icstarw2x.png";
                League.WatchList.Add(Rookie);
                PopupNavigation.Instance.PushAsync(new Notification(Rookie.ShortFirstName + Rookie.LastName + " added to watchlist", NotificationType.Success), true);
            }
        }

        protected override void OnDisappearing()
        {
            // Restores the default toolbar color before base handling, undoing the country tint
            // applied in OnAppearing.
            Controller.SetToolbarColor();
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            // Tints the toolbar with the rookie's country color, matching the stats header and
            // tier blocks.
            Controller.SetToolbarColor(Controller.GetColor(Rookie.Country));
            base.OnAppearing();
        }
    }
}
