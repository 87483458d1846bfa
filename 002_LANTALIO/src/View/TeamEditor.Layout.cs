/*
 * Builds the team editor page's whole view tree in code: a padded vertical root holds a scroll
 * view of form sections, with a CREATE button below it that stays outside the scroll area. The
 * sections are team information (logo slot, three text fields, three team color pickers), jersey
 * (a copy badge, seven color pickers, and a selector row with left and right buttons around an
 * empty holder), and retired numbers (an add button above a wrap layout). All color pickers are
 * placed by two static helpers: one makes a three-column grid and one makes a labeled cell for a
 * given column. Several elements start hidden and the holders start empty; nothing here fills or
 * shows them.
 */
using Xamarin.Forms;
using Xamarin.Essentials;
using FFImageLoading.Forms;
using FFImageLoading;
using Plugin.InAppBilling;
using Xamarin.Forms.Xaml;
using LANTALIO.Visual;
using LANTALIO.Renderer;

namespace LANTALIO.View
{
    public partial class TeamEditor : HLMPage
    {
        private StackLayout xLayout;
        private ScrollView sv;
        private Label lblReset;
        private StackLayout stkInfo;
        private Label lblAffiliation;
        private Label lblLogoText;
        private StackLayout stkImageSelector;
        private StackLayout stkImagePlus;
        private Label lblImagePlus;
        private CachedImage teamLogo;
        private TextField tfCity;
        private TextField tfAbreviation;
        private TextField tfName;
        private Label lblPrimaryColor;
        private ColorPicker framePrimaryColor;
        private Label lblSecondaryColor;
        private ColorPicker frameSecondaryColor;
        private Label lblComplementaryColor;
        private ColorPicker frameComplementaryColor;
        private Block blockJersey;
        private StackLayout stkJersey;
        private Badge btnCopyTeam;
        private Label lblJerseyColorOne;
        private ColorPicker frameJerseyColorOne;
        private Label lblJerseyColorTwo;
        private ColorPicker frameJerseyColorTwo;
        private Label lblJerseyColorThree;
        private ColorPicker frameJerseyColorThree;
        private Label lblJerseyColorName;
        private ColorPicker frameJerseyColorName;
        private Label lblJerseyColorNameStroke;
        private ColorPicker frameJerseyColorNameStroke;
        private Label lblJerseyColorNumber;
        private ColorPicker frameJerseyColorNumber;
        private Label lblJerseyColorNumberStroke;
        private ColorPicker frameJerseyColorNumberStroke;
        private Label lblJersey;
        private CustomButton btnJerseyLeft;
        private StackLayout stkJerseyHolder;
        private CustomButton btnJerseyRight;
        private Block lblDraftInformation;
        private StackLayout stkRetiredContainer;
        private CustomButton btnAddRetired;
        private WrapLayout stkRetired;
        private CustomButton btnCreate;

		public TeamEditor()
        {
            // Every field below stays null until this call returns, so any code that reads them
            // must run after construction.
            InitializeComponent();
        }

        /// <summary>
        /// Sections appear top to bottom in the order they are added to content, and the page
        /// Content is assigned only once the tree is complete.
        /// </summary>
        private void InitializeComponent()
        {
            xLayout = new StackLayout { Orientation = StackOrientation.Vertical, Padding = new Thickness(10), Spacing = 0 };
            sv = new ScrollView();
            var content = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };

            // Header with title and reset action
            var header = new StackLayout { Orientation = StackOrientation.Horizontal };
            var blockInfo = new Block();
            blockInfo.SetValue(Block.TextProperty, "Team Information");
            header.Children.Add(blockInfo);
            lblReset = new Label
            {
                Text = "RESET",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(5, 10, 10, 10),
                IsVisible = false
            };
            header.Children.Add(lblReset);
            content.Children.Add(header);

            // Team information
            stkInfo = new StackLayout { Orientation = StackOrientation.Vertical, BackgroundColor = Color.White, Padding = new Thickness(10) };
            lblAffiliation = new Label { Text = "", FontSize = 12, HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center, IsVisible = false };
            stkInfo.Children.Add(lblAffiliation);
            lblLogoText = new Label { Text = "Logo", FontSize = 12, HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center };
            stkInfo.Children.Add(lblLogoText);

            stkImageSelector = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
            stkImagePlus = new StackLayout { HeightRequest = 40, WidthRequest = 40, IsVisible = false };
            lblImagePlus = new Label { Text = "+", FontSize = 30, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            stkImagePlus.Children.Add(lblImagePlus);
            stkImageSelector.Children.Add(stkImagePlus);
            teamLogo = new CachedImage
            {
                HeightRequest = 40,
                WidthRequest = 40,
                Aspect = Aspect.AspectFit,
                CacheType = FFImageLoading.Cache.CacheType.None,
                IsVisible = false
            };
            stkImageSelector.Children.Add(teamLogo);
            stkInfo.Children.Add(stkImageSelector);

            tfCity = new TextField();
            stkInfo.Children.Add(tfCity);
            tfAbreviation = new TextField();
            stkInfo.Children.Add(tfAbreviation);
            tfName = new TextField();
            stkInfo.Children.Add(tfName);

            var teamColors = CreateColorGrid();
            lblPrimaryColor = new Label { Text = "Color #1" };
            framePrimaryColor = new ColorPicker();
            teamColors.Children.Add(CreateColorCell(lblPrimaryColor, framePrimaryColor, 0));
            lblSecondaryColor = new Label { Text = "Color #2" };
            frameSecondaryColor = new ColorPicker();
            teamColors.Children.Add(CreateColorCell(lblSecondaryColor, frameSecondaryColor, 1));
            lblComplementaryColor = new Label { Text = "Color #3" };
            frameComplementaryColor = new ColorPicker();
            teamColors.Children.Add(CreateColorCell(lblComplementaryColor, frameComplementaryColor, 2));
            stkInfo.Children.Add(teamColors);
            content.Children.Add(stkInfo);

            // Jersey
            blockJersey = new Block();
            blockJersey.SetValue(Block.TextProperty, "Jersey");
            content.Children.Add(blockJersey);

            stkJersey = new StackLayout { Orientation = StackOrientation.Vertical, BackgroundColor = Color.White, Padding = new Thickness(10) };
            btnCopyTeam = new Badge();
            btnCopyTeam.SetValue(Badge.FontSizeProperty, 13d);
            btnCopyTeam.SetValue(Badge.CornerRadiusProperty, 12);
            btnCopyTeam.SetValue(Badge.PaddingProperty, new Thickness(10, 5));
            btnCopyTeam.SetValue(Badge.TextProperty, "SET TEAM COLORS");
            stkJersey.Children.Add(btnCopyTeam);

            var jerseyColors = CreateColorGrid();
            lblJerseyColorOne = new Label { Text = "Color #1" };
            frameJerseyColorOne = new ColorPicker();
            jerseyColors.Children.Add(CreateColorCell(lblJerseyColorOne, frameJerseyColorOne, 0));
            lblJerseyColorTwo = new Label { Text = "Color #2" };
            frameJerseyColorTwo = new ColorPicker();
            jerseyColors.Children.Add(CreateColorCell(lblJerseyColorTwo, frameJerseyColorTwo, 1));
            lblJerseyColorThree = new Label { Text = "Color #3" };
            frameJerseyColorThree = new ColorPicker();
            jerseyColors.Children.Add(CreateColorCell(lblJerseyColorThree, frameJerseyColorThree, 2));
            stkJersey.Children.Add(jerseyColors);

            var nameColors = CreateColorGrid();
            lblJerseyColorName = new Label { Text = "Name Color", TextColor = Color.Gray };
            frameJerseyColorName = new ColorPicker();
            nameColors.Children.Add(CreateColorCell(lblJerseyColorName, frameJerseyColorName, 0));
            lblJerseyColorNameStroke = new Label { Text = "Name Stroke", TextColor = Color.Gray };
            frameJerseyColorNameStroke = new ColorPicker();
            nameColors.Children.Add(CreateColorCell(lblJerseyColorNameStroke, frameJerseyColorNameStroke, 1));
            stkJersey.Children.Add(nameColors);

            var numberColors = CreateColorGrid();
            lblJerseyColorNumber = new Label { Text = "Number Color", TextColor = Color.Gray };
            frameJerseyColorNumber = new ColorPicker();
            numberColors.Children.Add(CreateColorCell(lblJerseyColorNumber, frameJerseyColorNumber, 0));
            lblJerseyColorNumberStroke = new Label { Text = "Number Stroke", TextColor = Color.Gray };
            frameJerseyColorNumberStroke = new ColorPicker();
            numberColors.Children.Add(CreateColorCell(lblJerseyColorNumberStroke, frameJerseyColorNumberStroke, 1));
            stkJersey.Children.Add(numberColors);

            lblJersey = new Label
            {
                TextColor = Color.Gray,
                FontSize = 12,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            stkJersey.Children.Add(lblJersey);

            var jerseySelector = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
            btnJerseyLeft = new CustomButton
            {
                Text = "  <  ",
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 50
            };
            jerseySelector.Children.Add(btnJerseyLeft);
            stkJerseyHolder = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
            jerseySelector.Children.Add(stkJerseyHolder);
            btnJerseyRight = new CustomButton
            {
                Text = "  >  ",
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 50
            };
            jerseySelector.Children.Add(btnJerseyRight);
            stkJersey.Children.Add(jerseySelector);
            content.Children.Add(stkJersey);

            // Retired jerseys
            lblDraftInformation = new Block();
            lblDraftInformation.SetValue(Block.TextProperty, "Retired Jerseys");
            content.Children.Add(lblDraftInformation);

            stkRetiredContainer = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(5, 10, 5, 5) };
            btnAddRetired = new CustomButton { Text = "ADD RETIRED NUMBER", HorizontalOptions = LayoutOptions.FillAndExpand };
            stkRetiredContainer.Children.Add(btnAddRetired);
            stkRetired = new WrapLayout { Padding = new Thickness(10) };
            stkRetiredContainer.Children.Add(stkRetired);
            content.Children.Add(stkRetiredContainer);

            content.Children.Add(new Block());

            sv.Content = content;
            xLayout.Children.Add(sv);

            btnCreate = new CustomButton { Text = "CREATE", HorizontalOptions = LayoutOptions.FillAndExpand };
            xLayout.Children.Add(btnCreate);

            Content = xLayout;
        }

        private static Grid CreateColorGrid()
        {
            var grid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            // The three columns split the width equally, so a 300-wide grid gives each cell 100.
            // The name and number grids use only columns 0 and 1, so each of their pickers still
            // takes a third of the width, not half.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            return grid;
        }

        private static StackLayout CreateColorCell(Label label, ColorPicker picker, int column)
        {
            var cell = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(5) };
            // Every cell goes in row 0, so each grid is a single row and the caller's column (0 to
            // 2) picks the slot.
            Grid.SetRow(cell, 0);
            Grid.SetColumn(cell, column);

            // The helper changes the label and picker it is given. Properties it does not touch,
            // such as the gray TextColor of the name and number labels, keep the caller's values.
            label.FontSize = 12;
            label.HorizontalOptions = LayoutOptions.FillAndExpand;
            label.HorizontalTextAlignment = TextAlignment.Center;
            cell.Children.Add(label);

            picker.HeightRequest = 35;
            picker.BackgroundColor = Color.White;
            picker.HorizontalOptions = LayoutOptions.FillAndExpand;
            // Zero padding and zero margin let the picker span the cell's full width, inset only
            // by the cell's own 5-unit padding.
            picker.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            picker.Margin = new Thickness(0);
            cell.Children.Add(picker);

            return cell;
        }
	}
}
