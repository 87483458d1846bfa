/*
 * Shows the list of challenges as tappable cards, with a progress bar that counts the completed
 * ones, and lets the player start, resume or delete a challenge. The constructor builds one card
 * per challenge through SetChallengeCard. Each card is also registered as one row of
 * GameControllerArray so a gamepad can move between cards. A tap or a gamepad press goes to
 * ItemClick, which either opens Settings for a new run or shows a popup to load or delete existing
 * saves. Locked challenges, and challenges with Id 5 or higher outside the Pro app, only raise a
 * notification.
 */
namespace LANTALIO.View;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Control;
using Enumerable;
using HLMCore.Model;
using Hockey_Legacy_2.Model;
using Notifications;
using Rg.Plugins.Popup.Services;
using Visual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Renderer;
using View;
using Alert = LANTALIO.Notifications.Alert;

public partial class ChallengeMenu : HLMPage
{
     public ChallengeMenu() : base(true)
     {
          this.InitializeComponent();

          this.Render();

          // Counted as float so the percentage below uses float division instead of integer
          // division.
          float completed = League.Challenges.Count(x => x.Success);

          var total = (float) League.Challenges.Count;

          // Example: 3 of 8 completed gives 3/8*100 = 37.5, which Convert.ToInt32 rounds to the
          // even integer 38.
          this.challengeProgress.SetProgress(Convert.ToInt32(completed/total*100));
          // Shows the raw counts, e.g. "3/8", next to the percentage.
          this.challengeProgress.EndText = completed+"/"+total;

          foreach (var challenge in League.Challenges)
          {
               // SetChallengeCard also adds a gamepad row for the card, so the cards and the
               // controller rows are built in the same order.
               this.layout.Children.Add(this.SetChallengeCard(challenge));

               // Outside the Pro app a Block view is inserted right after the card with Id 4,
               // before the cards that the Pro check in SetChallengeCard dims.
               if (!Controller.App.Pro && challenge.Id == 4){
                    this.layout.Children.Add(new Block());
               }
          }

          this.LeftThumbStick = (x, y) =>
          {
               // Only the vertical stick value drives scrolling of the card list.
               LayoutFactory.ScrollViewScroll(this.xLayout, this.svstk, y);
          };

          GameControllerArray.ScrollView = this.xLayout;
          // Called after every row is added, so the first card starts out as the active gamepad
          // target.
          GameControllerArray.SetActive(0, 0);
     }

     /// <summary>
     /// Builds a two-column card: an 85-unit team colour panel with the logo, and a text column
     /// with title, status badge and description. Returns the gamepad wrapper, not the grid; the
     /// grid is the wrapper's view and the caller adds that to the layout.
     /// </summary>
     private GenericGameController SetChallengeCard(Challenge challenge)
     {
          var card = new Grid
          {
               Margin = new Thickness(0, 1, 0, 1),
               ColumnDefinitions = new ColumnDefinitionCollection
               {
                    new ColumnDefinition { Width = 85 },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
               },
               RowDefinitions =
               {
                    new RowDefinition { Height = 85 }
               },
               BackgroundColor = Theme.ItemColor
          };

          // The first two callbacks switch the card background between the selected and the normal
          // item colour. The third opens the challenge the same way a tap does, and the fourth
          // does nothing.
          var gameController = new GenericGameController(card, () => { card.BackgroundColor = Theme.DrawerSelectedColor; },
               () => { card.BackgroundColor = Theme.ItemColor; }, () =>
               {
                    this.ItemClick(challenge);
               }, () => { });

          // Each card is its own single-item row, so the gamepad moves through the cards
          // vertically only.
          GameControllerArray.AddRow(new List<IGameController>() {gameController});

          var teamPanel = new StackLayout
          {
               BackgroundColor = Controller.GetPrimaryColor(challenge.Team)
          };

          var logo = new Image
          {
               HeightRequest = 50,
               WidthRequest = 50,
               Aspect = Aspect.AspectFit,
               VerticalOptions = LayoutOptions.Center,
               Source = Controller.GetTeamLogo(challenge.Team, ImageSize.Medium)
          };

          var logoPanel = new StackLayout
          {
               VerticalOptions = LayoutOptions.CenterAndExpand,
               Children =
               {
                    logo
               }
          };

          teamPanel.Children.Add(logoPanel);

          card.Children.Add(teamPanel, 0, 0);

          var content = new StackLayout
          {
               Spacing = 0,
               Orientation = StackOrientation.Vertical,
               Padding = 5,
               VerticalOptions = LayoutOptions.FillAndExpand,
               HorizontalOptions = LayoutOptions.FillAndExpand
          };

          var header = new StackLayout
          {
               Orientation = StackOrientation.Horizontal,
               VerticalOptions = LayoutOptions.Start,
               HorizontalOptions = LayoutOptions.FillAndExpand
          };

          var title = new Label
          {
              TextColor = Theme.MainTextColor,
               FontAttributes = FontAttributes.Bold,
               FontSize = 16,
               VerticalTextAlignment = TextAlignment.Center,
               HorizontalOptions = LayoutOptions.FillAndExpand,
               Text = challenge.GetTitle()
          };

          var statusFrame = new Frame  
          {
               HasShadow = false,
               HeightRequest = 30,
               WidthRequest = 30,
               Padding = 0,
               CornerRadius = 15,
               HorizontalOptions = LayoutOptions.End,
          };

          var statusIcon = new Plugin.CrossPlatformTintedImage.Abstractions.TintedImage()
          {
               HeightRequest = 20,
               WidthRequest = 20,
               Aspect = Aspect.AspectFit,
               TintColor = Color.White,
               VerticalOptions = LayoutOptions.Center,
               HorizontalOptions = LayoutOptions.Center
          };

          var description = new Label
          {
              TextColor = Theme.MainTextColor,
               FontSize = 10,
               Text = challenge.GetDescription()
          };

          // The badge has three states, checked in this order: a green check when completed; a
          // lock when locked or gated by Pro; otherwise an empty grey circle. A completed
          // challenge gets the check even if it would also be gated.
          if (challenge.Success)
          {
               statusIcon.Source = Controller.GetFile("iccheck2x.png");

               statusFrame.BackgroundColor = Color.FromRgb(92, 188, 110);
          }
          else if (challenge.Locked || (!Controller.App.Pro && challenge.Id >= 5))
          {
               statusIcon.Source = Controller.GetFile("iclock.png");

               statusIcon.TintColor = Theme.MainTextColor;

               teamPanel.Opacity = 0.5;
               logo.Opacity = 0.5;

              statusFrame.BorderColor = Theme.ItemColor;
               statusFrame.BackgroundColor = Theme.PercentBarColor;

               // Pro-gated cards are dimmed fully, while a card that is only locked dims just its
               // team panel and logo.
               if (!Controller.App.Pro && challenge.Id >= 5){
                    title.Opacity = 0.5;
                    card.Opacity = 0.5;
                    description.Opacity = 0.5;
               }
          }
          else
          {
              statusFrame.BorderColor =  Theme.ItemColor;
               statusFrame.BackgroundColor = Theme.PercentBarColor;
          }

          statusFrame.Content = statusIcon;

          header.Children.Add(title);
          header.Children.Add(statusFrame);

          content.Children.Add(header);
          content.Children.Add(description);

          card.Children.Add(content, 1, 0);

          var tap = new TapGestureRecognizer();
          // Touch input goes to the same ItemClick as the gamepad press.
          tap.Tapped += async (sender, args) =>
          {
               this.ItemClick(challenge);
          };
          card.GestureRecognizers.Add(tap);

          return gameController;
     }

     /// <summary>
     /// Decides what opening a challenge means. A locked challenge only gets a notification. An
     /// unlocked one with no save folder, or with a folder but no saves, goes straight to Settings.
     /// Otherwise a popup offers LOAD, AUTOSAVE, DELETE and CANCEL.
     /// </summary>
     private async void ItemClick(Challenge challenge)
     {
          if (!challenge.Locked)
          {
               // Makes sure the parent Challenge folder exists; CreateDirectory does nothing if it
               // is already there.
               Directory.CreateDirectory(Path.Combine(League.FileLoad.Path()+"/Challenge/"));

               // The folder name comes from the challenge's string form through concatenation.
               if (Directory.Exists(League.FileLoad.Path() + "/Challenge/" + challenge))
               {
                    var save = new SaveFile(challenge);

                    var hasAutoSave = save.HasAutoSave();

                    var hasSave = save.HasSave();

                    if (hasAutoSave || hasSave)
                    {
                         var customButtons = LayoutFactory.GetButtons(new List<string>(){"LOAD", "AUTOSAVE",
                              "DELETE", "CANCEL"}, new List<bool>() { false, false, false, true });

                         var loadAction = new Action(async () =>
                         {
                              // The IsEnabled check, together with the disabling below, stops a
                              // second press from starting the load again.
                              if (customButtons[0].IsEnabled)
                              {
                                   // Closes the choice popup first, so the waiting popup is the
                                   // one closed when the load reports success.
                                   await PopupNavigation.Instance.PopAsync(true);

                                   await PopupNavigation.Instance.PushAsync(new WaitingNotification("Please wait..."));

                                   // The final false selects the manual save; the AUTOSAVE action
                                   // passes true.
                                   if (Controller.LoadChallenge(challenge, save, false))
                                   {
                                        await PopupNavigation.Instance.PopAsync(true);
                                   }

                                   customButtons[0].IsEnabled = false;
                              }
                         });

                         var loadAutoSaveAction = new Action(async () =>
                         {
                              if (customButtons[1].IsEnabled)
                              {
                                   await PopupNavigation.Instance.PopAsync(true);

                                   await PopupNavigation.Instance.PushAsync(new WaitingNotification("Please wait..."));

                                   if (Controller.LoadChallenge(challenge, save, true))
                                   {
                                        await PopupNavigation.Instance.PopAsync();
                                   }

                                   customButtons[0].IsEnabled = false;
                              }
                         });

                         // Opens a confirmation alert on top of the choice popup instead of
                         // deleting at once.
                         var deleteAction = new Action(async () =>
                         {
                              var confirmDelete = new Action(() =>
                              {
                                   save.Delete();

                                   // Closes every popup, which removes both the confirmation and
                                   // the choice popup beneath it.
                                   PopupNavigation.Instance.PopAllAsync();
                              });

                              var deleteButtons = LayoutFactory.GetButtons(new List<string>(){"DELETE", "CANCEL"},
                                   new List<bool>() { false, true });

                              PopupNavigation.Instance.PushAsync(new Alert(challenge.Team, "Are you sure?",
                                   "Deleting a file is permanent", deleteButtons, true, false));

                              deleteButtons[0].BackgroundColor = Controller.GetPrimaryColor(challenge.Team);

                              deleteButtons[1].TextColor = Controller.GetPrimaryColor(challenge.Team);

                              deleteButtons[0].OnClick = confirmDelete;

                              deleteButtons[1].OnClick = async () =>
                              {
                                   // Cancel closes only the confirmation and leaves the choice
                                   // popup open.
                                   PopupNavigation.Instance.PopAsync();
                              };
                         });

                         // Colours and click handlers are set while the list still holds all four
                         // buttons, so the fixed indexes match the order they were created in.
                         customButtons[0].BackgroundColor = Controller.GetPrimaryColor(challenge.Team);
                         customButtons[1].BackgroundColor = Controller.GetPrimaryColor(challenge.Team);
                         customButtons[2].BackgroundColor = Controller.GetPrimaryColor(challenge.Team);

                         customButtons[3].TextColor = Controller.GetPrimaryColor(challenge.Team);

                         customButtons[0].OnClick = loadAction;
                         customButtons[1].OnClick = loadAutoSaveAction;
                         customButtons[2].OnClick = deleteAction;
                         customButtons[3].OnClick = async () =>
                         {
                              PopupNavigation.Instance.PopAsync(true);
                         };

                         // Autosave is removed before Load on purpose. Removing index 0 first
                         // would shift AUTOSAVE down to index 0, and the later removal would then
                         // drop the wrong button.
                         if (!hasAutoSave)
                         {
                              customButtons.Remove(customButtons[1]);
                         }

                         if (!hasSave)
                         {
                              customButtons.Remove(customButtons[0]);
                         }

                         // The alert is titled with the team's city and shows only the buttons
                         // still in the list.
                         await PopupNavigation.Instance.PushAsync(new Alert(challenge.Team, challenge.Team.City, "",
                              customButtons, true, true));
                    }
                    else
                    {
                         Controller.Push(new Settings(challenge));
                    }
               }
               else
               {
                    Controller.Push(new Settings(challenge));
               }
          }
          else
          {
               // This uses the same Pro rule as the lock badge, so the message tells a gated
               // challenge apart from one waiting on the previous challenge.
               if (!Controller.App.Pro && challenge.Id >= 5)
               {
                    Controller.Notification("Get the pro version to unlock", NotificationType.Error);
               }
               else
               {
                    Controller.Notification("Complete the previous challenge to unlock", NotificationType.Error);
               }
          }
     }

     public override void SetColors()
     {
          this.xLayout.BackgroundColor = Theme.ContentColor;

          // Fills the progress bar with the same red used for the toolbar in OnAppearing.
          this.challengeProgress.InsideColor = Theme.HLMRed;
     }

     public override void SetText()
     {
          this.Title = "Challenges";

          // Sends the page title to the controller as well as setting it on the page.
          Controller.SetTitle(this.Title);
     }

     public override void SetImages()
     {
     }

     public override void SetGestures()
     {
     }

     public override void SetToolbar()
     {
     }

     protected override void OnAppearing()
     {
          base.OnAppearing();

          // Set on each appearance, so the red toolbar comes back when returning to this page from
          // another one.
          Controller.SetToolbarColor(Theme.HLMRed);
     }
}
