/*
 * Shows a popup announcing the season's champion. The header and the dismiss button take the
 * team's primary colour, and their text colours are chosen against those backgrounds; the message
 * names the city and League.Year. The controller array holds one row with only the dismiss button,
 * focused at construction, so ButtonA presses it, while the pad does nothing because there is
 * nowhere to move.
 */
using System;
using System.Collections.Generic;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Notifications
{
    /// <summary>
    /// The champion of the season, in its colours. The caller gives DISMISS its action.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChampionNotification : PopupPage, IGameControllerArray
    {
        public GameControllerArray GameControllerArray { get; set; }

        public ChampionNotification(Team champion)
        {
            InitializeComponent();

            // Same width rule as the other popups: a share of the screen width, capped at 450.
            frame.WidthRequest = Math.Min(450, Convert.ToInt32(Controller.GetWidth() * Controller.GetNotificationRatio()));
            frame.BackgroundColor = Controller.Theme.ItemColor;

            header.BackgroundColor = Controller.GetPrimaryColor(champion);
            // The title colour is derived from the header colour set on the line above, so that
            // assignment must come first.
            lblTitle.TextColor = Controller.GetTextColor(header.BackgroundColor);
            logo.Source = Controller.GetTeamLogo(champion, ImageSize.Large);

            lblMessage.TextColor = Controller.Theme.MainTextColor;
            lblMessage.Text = $"The {champion.CityName} are the {League.Year} champions!";

            Dismiss.BackgroundColor = Controller.GetPrimaryColor(champion);
            Dismiss.TextColor = Controller.GetTextColor(Dismiss.BackgroundColor);

            GameControllerArray = new GameControllerArray();
            GameControllerArray.AddRow(new List<IGameController>() { Dismiss });
            GameControllerArray.SetActive(0, 0);
        }

        public CustomButton GetDismissButton()
        {
            return Dismiss;
        }

        public void ButtonA()
        {
            GameControllerArray.Get()?.GCButtonA();
        }

        public void ButtonX()
        {
        }

        public void LeftJoyStick(float x, float y)
        {
        }

        public void Pad(int position)
        {
        }
    }
}
