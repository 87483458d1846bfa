/*
 * Shows one scout's details: name, age and current contract, six regional ratings, and any current
 * scouting assignment with a grid of its prospects. When opened in contract mode it swaps the
 * assignment frame for an offer editor where the user adjusts contract years and salary before
 * sending the offer. The constructor stores the scout and mode, toggles the frames, wires the
 * buttons, then calls Render and SetGameController. SetText seeds Salary, Year and MaxSalary in
 * contract mode. UpdateSalary and UpdateYear clamp those values and refresh the button states and
 * labels. BtnSendOffer_Clicked asks Scout.Hire to accept the offer and, on success, runs the
 * caller's callback and closes the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using HLMCore.Model;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScoutCard : Visual.HLMPage
    {
        private Scout Scout { get; set; }
        /// <summary>
        /// Chooses the page mode: true shows the contract offer editor, false shows the assignment
        /// frame.
        /// </summary>
        private bool IsContract  { get; set; }
        private int Year { get; set; }
        /// <summary>
        /// Offered salary; UpdateSalary keeps each change between the 50000 floor and MaxSalary.
        /// </summary>
        private int Salary { get; set; }
        /// <summary>
        /// Upper salary bound, set in SetText to the smaller of 500000 and the user team's
        /// remaining scout salary room.
        /// </summary>
        private int MaxSalary { get; set; }
        /// <summary>
        /// Optional callback the caller supplies; it runs only after Scout.Hire accepts an offer.
        /// </summary>
        private Action OnOfferAccepted { get; set; }
        public ScoutCard(Scout scout, bool isContract = false, Action onOfferAccepted = null) : base(true)
        {
            Scout = scout;
            IsContract = isContract;
            InitializeComponent();

            // The contract and assignment frames are mutually exclusive, so exactly one of them is
            // visible.
            frameContract.IsVisible = IsContract;
            btnSendOffer.IsVisible = IsContract;
            frameAssignment.IsVisible = !IsContract;

            
            // A short tap moves the salary by 10000; the long-press handlers below move it by
            // 100000.
            btnSalaryMinus.OnClick = SalaryMinusClick;
            btnSalaryPlus.OnClick = SalaryPlusClick;
            btnSendOffer.OnClick = BtnSendOffer_Clicked;
            LayoutFactory.SetLongPress(btnSalaryPlus, () => UpdateSalary(true, 100000));
            LayoutFactory.SetLongPress(btnSalaryMinus, () => UpdateSalary(false, 100000));
            // The same 100000 step is registered both as a touch long press and as OnLongClick;
            // the OnLongClick route is the one a game controller's X button triggers through
            // SetGameController.
            btnSalaryPlus.OnLongClick = () => UpdateSalary(true, 100000);
            btnSalaryMinus.OnLongClick =  () => UpdateSalary(false, 100000);
            OnOfferAccepted = onOfferAccepted;
            Render();
            SetGameController();
        }
        /// <summary>
        /// Rebuilds the game-controller navigation for this page: the left stick scrolls the page
        /// vertically and X fires the focused button's long click. Focusable rows are added only in
        /// contract mode.
        /// </summary>
        private void SetGameController()
        {
            GameControllerArray.ClearActive();
            GameControllerArray.ClearRows();


            LeftThumbStick = (x, y) =>
            {
                // Only the stick's y value is used, so the stick scrolls the page vertically and
                // ignores sideways movement.
                LayoutFactory.ScrollViewScroll(sv, xLayout, y);
            };

            ButtonX = () =>
            {
                var tmp = GameControllerArray.Get();
                // This is an exact type comparison, so a subclass of CustomButton would not match
                // and X would do nothing for it.
                if (tmp.GetType() == typeof(Renderer.CustomButton))
                {
                    ((Renderer.CustomButton)tmp).OnLongClick?.Invoke();
                }
            };


            GameControllerArray.ScrollView = sv;
            // The rows are year buttons, then salary buttons, then the send button, with focus
            // starting on the salary minus button; in assignment mode no controls are navigable.
            if (IsContract)
            {
                GameControllerArray.AddRow(new List<IGameController> {btnYearMinus, btnYearPlus});
                GameControllerArray.AddRow(new List<IGameController> {btnSalaryMinus, btnSalaryPlus});
                GameControllerArray.AddRow(new List<IGameController> {btnSendOffer});
                GameControllerArray.SetActive(btnSalaryMinus);
            }
        }
        /// <summary>
        /// Scout.Hire decides whether the offered Salary and Year are accepted. An accepted offer
        /// shows a success popup and then a waiting popup, invokes OnOfferAccepted, pops this page
        /// and finally pops the top popup. A declined offer leaves the page open so the user can
        /// adjust and resend.
        /// </summary>
        private async void BtnSendOffer_Clicked()
        {
            if (Scout.Hire(Salary, Year))
            {
                await PopupNavigation.Instance.PushAsync(new Notification("Offer accepted", NotificationType.Success));
                await PopupNavigation.Instance.PushAsync(new WaitingNotification(""));
                // The callback runs before the page is popped, while the waiting popup is still
                // shown.
                OnOfferAccepted?.Invoke();
                Controller.Pop();
                await PopupNavigation.Instance.PopAsync();
            }
            else
            {
                await PopupNavigation.Instance.PushAsync(new Notification("Offer declined", NotificationType.Error));
            }
        }
        public override void SetColors()
        {
            xLayout.BackgroundColor = Theme.ContentColor;
            sv.BackgroundColor = Theme.ContentColor;
            frameInfo.BackgroundColor = Theme.ItemColor;
            frameInfo.BorderColor = Theme.SeparatorColor;
            frameAssignment.BackgroundColor = Theme.ItemColor;
            frameAssignment.BorderColor = Theme.SeparatorColor;
            frameContract.BackgroundColor = Theme.ItemColor;
            frameContract.BorderColor = Theme.SeparatorColor;
            frameRegion.BackgroundColor = Theme.ItemColor;
            frameRegion.BorderColor = Theme.SeparatorColor;
            
            lblName.TextColor = Theme.MainTextColor;
            lblDescription.TextColor = Theme.LightTextColor;
            
            lblRegion.TextColor = Theme.MainTextColor;
            
            lblAssignmentTitle.TextColor = Theme.MainTextColor;
            lblAssignment.TextColor = Theme.LightTextColor;

            lblCanada.TextColor = Theme.LightTextColor;
            lblUsa.TextColor = Theme.LightTextColor;
            lblFinland.TextColor = Theme.LightTextColor;
            lblSweden.TextColor = Theme.LightTextColor;
            lblCzech.TextColor = Theme.LightTextColor;
            lblRussia.TextColor = Theme.LightTextColor;
            
            lblContractOffer.TextColor = Theme.MainTextColor;
            lblContractAsk.TextColor = Theme.LightTextColor;
                
            lblYear.TextColor = Theme.LightTextColor;
            lblSalary.TextColor = Theme.LightTextColor;
        }

        public override void SetText()
        {
            Title = Scout.Firstname + " " + Scout.Lastname;
            Controller.SetTitle(Title);
            lblName.Text = Scout.Firstname + " " + Scout.Lastname;

            // A Lenght of 0 is shown as unemployed; otherwise the text reads as length times
            // formatted salary, e.g. 3 and 250000 give "Contract: 3x" followed by the formatted
            // salary.
            lblDescription.Text = $"Age: {Scout.Age}" + (Scout.Lenght == 0 ? " | Unemployed" : $" | Contract: {Scout.Lenght}x{Conv.ToString(Scout.Salary)}");
            lblDescription.FontSize = Controller.Theme.TextSize;
            lblContractAsk.FontSize = Controller.Theme.TextSize;
            
            // Region entries 0 through 5 fill the Can, Usa, Swe, Fin, Rus and Cze value labels in
            // that order, so Region needs at least six elements. Each label gets a letter grade
            // coloured by its region enum.
            var tmp = Scout.GetRegionEnum(Scout.Region[0]);
            lblCanValue.Text = Scout.GetRegionLetter(Scout.Region[0]);
            lblCanValue.TextColor = Controller.GetColor(tmp);
            
            tmp = Scout.GetRegionEnum(Scout.Region[1]);
            lblUsaValue.Text = Scout.GetRegionLetter(Scout.Region[1]);
            lblUsaValue.TextColor = Controller.GetColor(tmp);
            
            tmp = Scout.GetRegionEnum(Scout.Region[2]);
            lblSweValue.Text = Scout.GetRegionLetter(Scout.Region[2]);
            lblSweValue.TextColor = Controller.GetColor(tmp);
            
            tmp = Scout.GetRegionEnum(Scout.Region[3]);
            lblFinValue.Text = Scout.GetRegionLetter(Scout.Region[3]);
            lblFinValue.TextColor = Controller.GetColor(tmp);
            
            tmp = Scout.GetRegionEnum(Scout.Region[4]);
            lblRusValue.Text = Scout.GetRegionLetter(Scout.Region[4]);
            lblRusValue.TextColor = Controller.GetColor(tmp);
            
            tmp = Scout.GetRegionEnum(Scout.Region[5]);
            lblCzeValue.Text = Scout.GetRegionLetter(Scout.Region[5]);
            lblCzeValue.TextColor = Controller.GetColor(tmp);

            lblCanada.FontSize = Controller.Theme.TextSize;
            lblUsa.FontSize = Controller.Theme.TextSize;
            lblFinland.FontSize = Controller.Theme.TextSize;
            lblSweden.FontSize = Controller.Theme.TextSize;
            lblRussia.FontSize = Controller.Theme.TextSize;
            lblCzech.FontSize = Controller.Theme.TextSize;
            
            lblAssignment.FontSize = Controller.Theme.TextSize;

            // An AssignementLenght of 0 means no assignment, and no prospect rows are built.
            if (Scout.AssignementLenght == 0)
            {
                lblAssignment.Text = $"Currently without an assignment";
            }
            else
            {
                // Reads AssignementRegion.Value, so a nonzero assignment length requires the
                // region to be set.
                lblAssignment.Text = $"Currently in {Conv.GetFullCountry(Scout.AssignementRegion.Value)} scouting {Scout.Prospect.Count}/{League.MAX_SCOUT_PROSPECT} prospects";
                
                // Each prospect i becomes grid row i with three cells: position, full name and
                // draft class. Even rows use RowColor and odd rows AlternateRowColor, and a tap or
                // long press on any cell opens that rookie's card.
                for (var i = 0; i < Scout.Prospect.Count; i++)
                {
                    var pr = League.GetRookie(Scout.Prospect[i]);
                    var color = i % 2 == 0 ? Theme.RowColor : Theme.AlternateRowColor;
                    var row = new StackLayout();
                    row.BackgroundColor = color;
                    row.Padding = new Thickness(5);
                    var lbl = new Label();
                    lbl.FontSize = Controller.Theme.TextSize;
                    lbl.TextColor = Theme.MainTextColor;
                    lbl.VerticalOptions = LayoutOptions.CenterAndExpand;
                    lbl.Text = pr.Position.ToString();
                    row.Children.Add(lbl);
                    
                    var row2 = new StackLayout();
                    row2.BackgroundColor = color;
                    row2.VerticalOptions = LayoutOptions.CenterAndExpand;
                    row2.Padding = new Thickness(5);
                    var lbl2 = new Label();
                    lbl2.FontSize = Controller.Theme.TextSize;
                    lbl2.TextColor = Theme.MainTextColor;
                    lbl2.Text = pr.FirstName + " " + pr.LastName;
                    row2.Children.Add(lbl2);
                    
                    var row3 = new StackLayout();
                    row3.BackgroundColor = color;
                    row3.VerticalOptions = LayoutOptions.CenterAndExpand;
                    row3.Padding = new Thickness(5);
                    var lbl3 = new Label();
                    lbl3.FontSize = Controller.Theme.TextSize;
                    lbl3.TextColor = Theme.MainTextColor;
                    lbl3.Text = pr.DraftClass.ToString();
                    lbl3.HorizontalTextAlignment = TextAlignment.Center;
                    
                    row3.Children.Add(lbl3);
                    gridAssignment.Children.Add(row, 0, i);
                    gridAssignment.Children.Add(row2, 1, i);
                    gridAssignment.Children.Add(row3, 2, i);
                    
                     
                    
                    // The rookie is passed as the long-press argument, and LongPress casts it back
                    // to Rookie.
                    LayoutFactory.SetLongPress(row, LongPress, pr);
                    LayoutFactory.SetLongPress(row2, LongPress, pr);
                    LayoutFactory.SetLongPress(row3, LongPress, pr);

                    LayoutFactory.SetPress(row, () => Controller.Push(new RookieCard(pr),true));
                    LayoutFactory.SetPress(row2,  () => Controller.Push(new RookieCard(pr),true));
                    LayoutFactory.SetPress(row3,  () => Controller.Push(new RookieCard(pr),true));
                }
                
                
            }
            if (IsContract)
            {
                
                UserTeam.ScoutSalary();
                // Starting salary is the asking salary, capped by the remaining room under the
                // team's scout salary cap. For example, a cap of 1000000 with 700000 already paid
                // and an asking salary of 400000 gives Salary 300000, and MaxSalary becomes
                // min(500000, 300000) = 300000.
                Salary = Math.Min(League.UserTeam.GetScoutSalaryCap() - UserTeam.ScoutSalary(), Scout.AskingSalary);
                Year = Scout.GetAskingLenght();
                MaxSalary = Math.Min(500000,League.UserTeam.GetScoutSalaryCap() - UserTeam.ScoutSalary());
                SetLenghtLabel();
                
                btnYearMinus.Text = "    -    ";
                btnYearMinus.BackgroundColor = Controller.GetColor(Scout.Country);
                btnYearMinus.TextColor = Controller.GetTextColor(btnYearMinus.BackgroundColor);
                btnYearMinus.BuildSmall();

                
                // Singular or plural wording: 1 gives "1 year", 3 gives "3 years".
                lblYear.Text = $"{Year}" + (Year > 1 ? " years" : " year");
                
                
                
                btnYearPlus.Text = "    +    ";
                btnYearPlus.BackgroundColor = Controller.GetColor(Scout.Country);
                btnYearPlus.TextColor = Controller.GetTextColor(btnYearPlus.BackgroundColor);
                btnYearPlus.BuildSmall();

                btnSalaryMinus.Text = "    -    ";
                btnSalaryMinus.BackgroundColor = Controller.GetColor(Scout.Country);
                btnSalaryMinus.TextColor = Controller.GetTextColor(btnSalaryMinus.BackgroundColor);
                btnSalaryMinus.BuildSmall();

                
                lblSalary.Text = Conv.ToString(Salary);
                
                
                btnSalaryPlus.Text = "    +    ";
                btnSalaryPlus.BackgroundColor = Controller.GetColor(Scout.Country);
                btnSalaryPlus.TextColor = Controller.GetTextColor(btnSalaryPlus.BackgroundColor);
                btnSalaryPlus.BuildSmall();

                btnSendOffer.Text = $"SEND OFFER";
                btnSendOffer.HorizontalOptions = LayoutOptions.FillAndExpand;
                btnSendOffer.BackgroundColor = Controller.GetColor(Scout.Country);
                btnSendOffer.TextColor = Controller.GetTextColor(btnSendOffer.BackgroundColor);
                btnSendOffer.Build();
                
                // The year buttons are wired here through GetButton() instead of in the
                // constructor, so they respond only once SetText has run in contract mode.
                btnYearMinus.GetButton().OnClick = YearMinusClick;
                btnYearPlus.GetButton().OnClick = YearPlusclick;

                // Button states are applied after Salary, Year and MaxSalary are seeded, so a
                // starting value already at a bound shows its button disabled.
                SetButtonsEnabled();
                
            }
            
            
        }

        private void SetLenghtLabel()
        {
            // Shows the scout's asking salary, which may be higher than the starting Salary if the
            // cap room is smaller.
            lblContractAsk.Text = Scout.Firstname + " " + Scout.Lastname + " is asking for " + Conv.ToString(Scout.AskingSalary);
        }

        /// <summary>
        /// Adds or subtracts amount, clamped to [50000, MaxSalary], then refreshes the buttons and
        /// the label. For example, 295000 plus 10000 with a MaxSalary of 300000 gives 300000 and
        /// disables plus, and 55000 minus 10000 gives 50000 and disables minus.
        /// </summary>
        private void UpdateSalary(bool plus, int amount)
        {
            if(plus)
                Salary = Math.Min(Salary + amount, MaxSalary);
            else
                Salary = Math.Max(Salary - amount, 50000);
            SetButtonsEnabled();
            lblSalary.Text = Conv.ToString(Salary);
        }

        /// <summary>
        /// Steps the contract length by one year, clamped to 1 through 5, then refreshes the
        /// buttons and the label.
        /// </summary>
        private void UpdateYear(bool plus)
        {
            if(plus)
                Year = Math.Min(Year + 1, 5);
            else
                Year = Math.Max(Year - 1, 1);
            SetButtonsEnabled();
            lblYear.Text = $"{Year}" + (Year > 1 ? " years" : " year");
        }

        private void YearPlusclick()
        {
            UpdateYear(true);
        }
        private void YearMinusClick()
        {
            UpdateYear(false);
        }

        /// <summary>
        /// Each button is disabled exactly when its value sits on the bound it moves toward. The
        /// equality checks rely on UpdateSalary and UpdateYear clamping to those exact bounds.
        /// </summary>
        private void SetButtonsEnabled()
        {
            if(Year == 1)
                btnYearMinus.Disable(false);
            else
                btnYearMinus.Enable();
            
            if(Year == 5)
                btnYearPlus.Disable(false);
            else
                btnYearPlus.Enable();
            
            if(Salary == MaxSalary)
                btnSalaryPlus.Disable(false);
            else
                btnSalaryPlus.Enable();
            
            if(Salary == 50000)
                btnSalaryMinus.Disable(false);
            else
                btnSalaryMinus.Enable();
        }
        
        /// <summary>
        /// Small-step handlers for a short tap; long presses use 100000 instead.
        /// </summary>
        private void SalaryPlusClick()
        {
            UpdateSalary(true, 10000);
        }
        private void SalaryMinusClick()
        {
            UpdateSalary(false, 10000);

        }
        /// <summary>
        /// Long-press handler for prospect grid cells; the object argument is the Rookie registered
        /// in SetText.
        /// </summary>
        private void LongPress(object o)
        {
            Rookie r = (Rookie)o;
            Controller.Push(new RookieCard(r), true);
        }
        public override void SetImages()
        {
            // The large flag image shows the scout's country.
            imgFlag.Source = Controller.GetFlag(Scout.Country, ImageSize.Large);
        }
        /// <summary>
        /// No gestures or toolbar items are used on this page.
        /// </summary>
        public override void SetGestures()
        {
            
        }
        public override void SetToolbar()
        {
            
        }

        protected override void OnDisappearing()
        {
            // Resets the toolbar colour that OnAppearing tinted with the scout's country colour.
            Controller.SetToolbarColor();
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            // Tints the toolbar with the scout's country colour while this page is shown;
            // OnDisappearing restores it.
            Controller.SetToolbarColor(Controller.GetColor(Scout.Country));
            base.OnAppearing();
        }
    }
}
