/*
 * Shows one scout as a tappable card with name, assignment status, flag and six region grades
 * colored by motivation, and lets the user act on that scout. The constructor applies theme colors
 * and wires tap, long-press and game-controller input, which all lead to OnClick. SetScout must
 * run before any tap, because the click handler and the label helpers all read Scout. Tapping an
 * unemployed scout opens a contract card unless the employed-scout cap is reached; tapping an
 * employed one opens a popup to view, assign or fire. Refresh is passed to those views so the
 * owning list can redraw afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Lists;
using LANTALIO.Notifications;
using LANTALIO.View;
using HLMCore.Model;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alert = LANTALIO.Notifications.Alert;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.Renderer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScoutItem : ContentView, IGameController
    {
        public Scout Scout { get; set; }
        public Action Refresh { get; set; }
        /// <summary>
        /// Backing value for GCSelected; writing it directly skips the border change that the
        /// GCSelected setter triggers.
        /// </summary>
        public bool _GCSelected { get; set; }
        public bool GCSelected { 
            set {
                _GCSelected = value;
                if (value) {
                    GCOnSelect();
                }
                else {
                    GCOnUnselect();
                }
            } 
            get {
                return _GCSelected;
            } 
        }
        /// <summary>
        /// Selectability follows visibility, so hidden cards are not selectable; assignments are
        /// ignored.
        /// </summary>
        public bool GCIsSelectable { get => IsVisible; set { } }
        public Action OnClick { get; set; }
        public Action OnLongClick { get; set; }

        public ScoutItem() {
            InitializeComponent();
            countryImage.ClearColor();
            lblUnassigned.FontSize = Controller.Theme.TextSize;
            lblScoutName.FontSize = Controller.Theme.GiganticTextSize;
            frame.BackgroundColor = Controller.Theme.ItemColor;
            frame.BorderColor = Controller.Theme.SeparatorColor;
            lblScoutName.TextColor = Controller.Theme.MainTextColor;
            lblUnassigned.TextColor = Controller.Theme.LightTextColor;
            lblCan.TextColor = Controller.Theme.LightTextColor;
            lblUsa.TextColor = Controller.Theme.LightTextColor;
            lblRus.TextColor = Controller.Theme.LightTextColor;
            lblCze.TextColor = Controller.Theme.LightTextColor;
            lblSwe.TextColor = Controller.Theme.LightTextColor;
            lblFin.TextColor = Controller.Theme.LightTextColor;
            sep.BackgroundColor = Controller.Theme.SeparatorColor;

            OnClick = async () => {
                if (!Scout.Employed)
                {
                    // Hiring guard: with the cap at 3 and 3 employed scouts, this shows an error
                    // and opens nothing.
                    if (League.UserTeam.ScoutList.Count(x => x.Employed) >= League.MAX_SCOUT_TOTAL)
                    {
                        Controller.Notification("You already have " + League.MAX_SCOUT_TOTAL.ToString() + " scouts", NotificationType.Error);
                        return;
                    }
                    else
                    {
                        Controller.Push(new ScoutCard(Scout, true, Refresh), true);
                        return;
                    }
                }
                // The handlers below assume the factory returns view, assign and fire in that
                // order at indices 0, 1 and 2.
                List<CustomButton> btns = LayoutFactory.GetScoutButtons();

                btns[0].OnClick = async () => {
                    // Each action first closes the action popup before opening its own view.
                    await PopupNavigation.Instance.PopAsync();

                    Controller.Push(new ScoutCard(Scout, false, null), true);

                };

                btns[1].OnClick = async () => {
                    await PopupNavigation.Instance.PopAsync();

                    Controller.Push(new ScoutAssignment(Scout, Refresh), true);

                };

                btns[2].OnClick = async () => {
                    await PopupNavigation.Instance.PopAsync();

                    List<CustomButton> c = LayoutFactory.GetYesButton();

                    // Fires, refreshes the list, closes the confirmation, then reports success
                    // using the name still held on Scout.
                    c[0].OnClick = async () => {
                        Scout.Fire();
                        Refresh();
                        await PopupNavigation.Instance.PopAsync();

                        await PopupNavigation.Instance.PushAsync(new Notification(Scout.Firstname + " " + Scout.Lastname + " has been fired", NotificationType.Success));
                    };

                    await PopupNavigation.Instance.PushAsync(new Alert(League.ActiveTeam, "Are you sure?", "", c, false, true));

                    return;
                };

                // Runs after every handler is attached, so removing the assign button leaves fire
                // as the second button, still carrying its own handler.
                if (!League.Today.Scouting)
                {
                    btns.RemoveAt(1);
                }

                await PopupNavigation.Instance.PushAsync(new Alert(League.ActiveTeam, "What would you like to do?", "", btns, false, true));
            };

            TapGestureRecognizer tap = new TapGestureRecognizer();
            // Tap, long-press and GCButtonA all call through the OnClick property, so replacing
            // OnClick changes what each of them does.
            tap.Tapped += async (sender, e) => { OnClick?.Invoke(); };
            frame.GestureRecognizers.Add(tap);

            LayoutFactory.SetLongPress(this, () => { OnLongClick?.Invoke(); });
        }

        /// <summary>
        /// Scout is stored first because SetAssignmentText and SetLabelValue read it. Region
        /// indices 0 to 5 map to CAN, USA, SWE, FIN, RUS and CZE, so Region needs at least six
        /// entries.
        /// </summary>
        public void SetScout(Scout scout) {
            this.Scout = scout;
            lblScoutName.Text = scout.Firstname + " " + scout.Lastname;
            SetAssignmentText();
            SetLabelValue(lblCanValue, 0);
            SetLabelValue(lblUsaValue, 1);
            SetLabelValue(lblSweValue, 2);
            SetLabelValue(lblFinValue, 3);
            SetLabelValue(lblRusValue, 4);
            SetLabelValue(lblCzeValue, 5);
        }

        public void SetCountry(Country country) {
            countryImage.BackgroundColor = Controller.GetColor(country);
            countryImage.Source = Controller.GetFlag(country, ImageSize.Medium);
        }

        void SetLabelValue(Label label, int index) {
            // One region value gives both the letter shown and the motivation that picks its
            // color.
            Motivation motivation = Scout.GetRegionEnum(Scout.Region[index]);
            label.Text = Scout.GetRegionLetter(Scout.Region[index]);
            label.TextColor = Controller.GetColor(motivation);
        }

        public void SetAssignmentText() {

            // Unemployed scouts get the same message on every date except September 7, when it
            // says the contract expires today.
            if (!Scout.Employed) {
                if (League.Today.Date.Month == 9) {
                    if (League.Today.Date.Day == 7) {
                        lblUnassigned.Text = "Contract expires today. Touch to extend.";
                    }
                    else {

                        lblUnassigned.Text = "Contract expires on Sept. 7th. Touch to extend.";
                    }
                }
                else {

                    lblUnassigned.Text = "Contract expires on Sept. 7th. Touch to extend.";
                }

                lblUnassigned.TextColor = Color.Red;
                lblUnassigned.FontAttributes = FontAttributes.Bold;

                return;
            }
            // With a nonzero assignment length and three prospects this reads "Scouting 3
            // prospects in" plus the region. With one prospect it reads "prospect". A count of
            // zero also gets the singular form.
            lblUnassigned.Text = Scout.AssignementLenght == 0 ? "Unassigned" : "Scouting " + Scout.Prospect.Count() + " prospect" + (Scout.Prospect.Count() > 1 ? "s" : "") + " in " + Scout.AssignementRegion.ToString();
            // Clears the red color the unemployed branch sets, so a card that shows a different
            // scout does not keep it.
            lblUnassigned.TextColor = Controller.Theme.LightTextColor;
            if (Scout.AssignementLenght > 0)
                lblUnassigned.FontAttributes = FontAttributes.Bold;
            else
                lblUnassigned.FontAttributes = FontAttributes.None;


        }

        public void GCButtonA() {
            OnClick?.Invoke();
        }

        /// <summary>
        /// Marks controller focus with a main-text-colored border; GCOnUnselect restores the
        /// separator color.
        /// </summary>
        public void GCOnSelect() {
            frame.BorderColor = Controller.Theme.MainTextColor;
        }

        public void GCOnUnselect() {
            frame.BorderColor = Controller.Theme.SeparatorColor;
        }

    }


}
