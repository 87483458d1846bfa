/*
 * Carries out a trade between the top and bottom teams using the selected players, picks and
 * retention lists, then either refreshes the page or reports the refusal. When the trade is
 * refused and the game configuration allows forcing, an alert offers to push it through anyway.
 */
using System.Collections.Generic;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Rg.Plugins.Popup.Services;
using Alert = LANTALIO.Notifications.Alert;
using Notification = LANTALIO.Notifications.Notification;

namespace LANTALIO.View
{
	public partial class Trade : HLMPage
	{
		private async void ExecuteTrade()
		{
			// With trade confirmation on, the top popup is closed before the trade is evaluated.
			if (League.GameConfig.ConfirmTrade)
			{
				await PopupNavigation.Instance.PopAsync();
			}
			// The two GetRetentionList calls pass true for the top side and false for the bottom,
			// matching the order of the team, player and pick arguments.
			if (League.Trade(TeamTop, TeamBottom, PlayersTop, PlayersBottom, PicksTop, PicksBottom, GetRetentionList(true), GetRetentionList(false)))
			{
				UpdateProgressBar(50);
				ClearPlayers(false);
				ClearPlayers(true);
				SetInfo();
				await PopupNavigation.Instance.PushAsync(new Notification("Trade accepted", NotificationType.Success));
			}
			else if (League.GameConfig.ForceTrade)
			{
				List<CustomButton> buttonsRow = LayoutFactory.GetButtons(new List<string> { "FORCE TRADE", "DISMISS" }, new List<bool> { false, true });
				// Forcing repeats the same arguments, closes the alert and clears both sides.
				// Unlike the accepted path, it does not update the progress bar or show a
				// notification.
				buttonsRow[0].OnClick = async delegate
				{
					League.ForceTrade(TeamTop, TeamBottom, PlayersTop, PlayersBottom, PicksTop, PicksBottom, GetRetentionList(true), GetRetentionList(false));
					await PopupNavigation.Instance.PopAsync();
					ClearPlayers(false);
					ClearPlayers(true);
					SetInfo();
				};
				buttonsRow[1].OnClick = async delegate
				{
					await PopupNavigation.Instance.PopAsync();
				};
				await PopupNavigation.Instance.PushAsync(new Alert(UserTeam, "Trade denied", "", buttonsRow, true, false));
			}
			else
			{
				await PopupNavigation.Instance.PushAsync(new Notification("Trade denied", NotificationType.Error));
			}
		}
	}
}
