/*
 * A circular badge built from a main frame and image, plus a small second frame (frame2 with
 * image2) that is shown only when a player face is displayed. The constructor binds the bindable
 * properties to the frame and image, while the Set methods write to those controls directly,
 * choosing the background colour, logo and size from a team, league, country or player. Every
 * player overload ends in SetPlayer(Player, Color, string), which shows either the face with the
 * logo in the second frame or the logo alone. HideFaceLayout restores the vertical placement saved
 * at construction.
 */
using System;
using System.IO;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using LANTALIO;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using HLMCore.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Player = Hockey_Legacy_2.Model.Player;
using Team = Hockey_Legacy_2.Model.Team;

namespace LANTALIO.Renderer
{
    public partial class RoundImage : ContentView
    {
        /// <summary>
        /// These defaults, including the active team colour and the separator colour, are read once
        /// when the static fields initialise, so later theme or active-team changes do not alter
        /// them.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(propertyName: nameof(BackgroundColor), returnType: typeof(Color), declaringType: typeof(RoundImage), Controller.GetPrimaryColor(League.ActiveTeam), BindingMode.TwoWay);
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(propertyName: nameof(Source), returnType: typeof(string), declaringType: typeof(RoundImage), "", BindingMode.TwoWay);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(propertyName: nameof(CornerRadius), returnType: typeof(int), declaringType: typeof(RoundImage), 25, BindingMode.TwoWay);
        /// <summary>
        /// Height and width default to 30, the same size that SetTeam, SetLeague and the logo-only
        /// player case set.
        /// </summary>
        public static readonly BindableProperty ImageHeightProperty = BindableProperty.Create(propertyName: nameof(ImageHeight), returnType: typeof(int), declaringType: typeof(RoundImage), 30, BindingMode.TwoWay);
        public static readonly BindableProperty ImageWidthProperty = BindableProperty.Create(propertyName: nameof(ImageWidth), returnType: typeof(int), declaringType: typeof(RoundImage), 30, BindingMode.TwoWay);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(propertyName: nameof(BorderColor), returnType: typeof(Color), declaringType: typeof(RoundImage), Controller.Theme.SeparatorColor, BindingMode.TwoWay);
        public Color BackgroundColor
        {
            get { return (Color)GetValue(BackgroundColorProperty); }
            set { SetValue(BackgroundColorProperty, value); }
        }
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
        public int CornerRadius
        {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }
        public int ImageHeight
        {
            get { return (int)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }
        public int ImageWidth
        {
            get { return (int)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }
        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
        /// <summary>
        /// The image's vertical placement as declared in XAML, saved so HideFaceLayout can undo the
        /// End alignment used for faces.
        /// </summary>
        private LayoutOptions imageVerticalOptions;
        public RoundImage()
        {
            InitializeComponent();
            // Read right after InitializeComponent, before any Set method can change the
            // alignment.
            imageVerticalOptions = image.VerticalOptions;
            // Each binding uses this control as its source, so setting a property on RoundImage
            // updates the named inner element.
            frame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor", source: this));
            image.SetBinding(Image.SourceProperty, new Binding("Source", source: this));
            frame.SetBinding(Frame.BorderColorProperty, new Binding("BorderColor", source: this));
            frame.SetBinding(Frame.CornerRadiusProperty, new Binding("CornerRadius", source: this));
            image.SetBinding(HeightRequestProperty, new Binding("ImageHeight", source: this));
            image.SetBinding(WidthRequestProperty, new Binding("ImageWidth", source: this));
            // frame2 has no bound border property, so its border colour comes straight from the
            // theme.
            frame.BorderColor = Controller.Theme.SeparatorColor;
            frame2.BorderColor = Controller.Theme.SeparatorColor;
            SetColors();

        }
        /// <summary>
        /// In the dark theme the main image is tinted with the main text colour; otherwise the tint
        /// is cleared. Both frame borders take the separator colour, so this can be called again
        /// after a theme change.
        /// </summary>
        public void SetColors()
        {
            if (Controller.Theme.IsDarkTheme)
            {
                image.TintColor = Controller.Theme.MainTextColor;
            }
            else
            {
                ClearColor();
            }
            frame.BorderColor = Controller.Theme.SeparatorColor;
            frame2.BorderColor = Controller.Theme.SeparatorColor;
        }
        public void ClearColor()
        {
            image.TintColor = Color.Transparent;
        }
        private void HideFaceLayout()
        {
            frame2.IsVisible = false;
            image.VerticalOptions = imageVerticalOptions;
        }
        public void SetTeam(Team team)
        {
            // The tint is cleared so the team logo keeps its own colours.
            frame.BackgroundColor = Controller.GetPrimaryColor(team);
            image.TintColor = Color.Transparent;
            image.Source = Controller.GetTeamLogo(team, ImageSize.Medium, false);
            HideFaceLayout();
            // The size is reset to 30 each time, so the 45 used for a face by an earlier SetPlayer
            // does not carry over.
            image.HeightRequest = 30;
            image.WidthRequest = 30;
        }
        public void SetLeague(LeagueInformation league)
        {
            frame.BackgroundColor = Color.Black;
            image.TintColor = Color.Transparent;
            image.Source = Controller.GetLeagueLogo(league, ImageSize.Medium, false);
            HideFaceLayout();

            image.HeightRequest = 30;
            image.WidthRequest = 30;
        }
        public void SetPlayer(Player p)
        {
            SetPlayer(p, p.GetTeam());
        }
        public void SetPlayer(Player p, Team team)
        {
            SetPlayer(p, Controller.GetPrimaryColor(team), Controller.GetTeamLogo(team, ImageSize.Medium, false));
        }
        public void SetPlayer(Player p, LeagueInformation league)
        {
            // A null team is passed to GetPrimaryColor, so the background is whatever that method
            // returns for null, while the logo comes from the league.
            Team t = null;

            SetPlayer(p, Controller.GetPrimaryColor(t), Controller.GetLeagueLogo(league, ImageSize.Medium, false));

        }
        public void SetPlayer(Player p, Country country)
        {
            SetPlayer(p, Controller.GetColor(country), Controller.GetFlag(country, ImageSize.Medium));

        }
        /// <summary>
        /// Sets the frame to 40 and shrinks the image by 10 from its current request, so call it
        /// after a Set method: after SetTeam 30 becomes 20, after a face 45 becomes 35. Calling it
        /// twice shrinks the image again.
        /// </summary>
        public void SetSmall()
        {
            frame.HeightRequest = 40;
            frame.WidthRequest = 40;
            image.HeightRequest = image.HeightRequest - 10;
            image.WidthRequest = image.WidthRequest - 10;
        }
        public void SetPlayer(Player p, Color color, string img)
        {
            // A face is tried only when FacePath is non-empty; otherwise the logo alone fills the
            // main image.
            bool hasFace = !string.IsNullOrEmpty(p.FacePath);
            frame.BackgroundColor = color;
            image.TintColor = Color.Transparent;
            if (hasFace)
            {
                string fp = "";
                // The roster's face file under RootPath is preferred when it exists. Failing that,
                // the fake face pack under MyDocuments is used when it is loaded and FaceId is
                // set. If neither applies, fp stays empty and the image source is set to an empty
                // string.
                if ((p.FacePath != "") && (File.Exists(League.ActiveRoster.RootPath + League.ActiveRoster.GetFace(p.GetFaceId(), true))))
                {
                    fp = League.ActiveRoster.RootPath + League.ActiveRoster.GetFace(p.GetFaceId(), true);
                }
                else if ((League.FakeFacePack != null) && (!string.IsNullOrEmpty(p.FaceId)))
                {
                    fp = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/Facepack/fakefacepack/" + p.FaceId;
                }
                image.Source = fp;
                // Faces are drawn at 45 by 45 and aligned to the bottom of the frame, while the
                // team, league or flag image moves to the small second frame.
                image.HeightRequest = 45;
                image.WidthRequest = 45;
                image.VerticalOptions = LayoutOptions.End;
                frame2.IsVisible = true;
                frame2.BorderColor = Controller.Theme.SeparatorColor;
                frame2.BackgroundColor = color;
                image2.Source = img;
                image2.TintColor = Color.Transparent;
            }
            else
            {
                // Without a face, the logo goes in the main image at 30 by 30 and the second frame
                // is hidden.
                image.Source = img;
                HideFaceLayout();
                image.HeightRequest = 30;
                image.WidthRequest = 30;
            }
        }
    }
}
