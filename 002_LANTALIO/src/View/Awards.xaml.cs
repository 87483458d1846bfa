/*
 * Builds the awards page with one card per trophy, listing its stored history in reverse, and puts
 * team trophies and player trophies in separate layouts. The constructor fills each card through
 * SetTrophyItems, capped at MaxTrophyShown entries, and lets the card or its button switch between
 * that cap and the full history. Each card then becomes its own row in GameControllerArray, so a
 * controller can step through the cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Trophies;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
	public partial class Awards : HLMPage
	{
		private int MaxTrophyShown { get; set; }

		public Awards() : base(true)
		{
			InitializeComponent();
			Render();

			MaxTrophyShown = 10;

			SetGameController();
			var trophyList = new List<Trophy>
			{
				TrophyManagement.LC,
				TrophyManagement.ESC,
				TrophyManagement.WSC,
				TrophyManagement.P,
				TrophyManagement.MLC,
				TrophyManagement.WC,
				TrophyManagement.WJ,
				TrophyManagement.MVP,
				TrophyManagement.PMVP,
				TrophyManagement.OPA,
				TrophyManagement.GSA,
				TrophyManagement.PA,
				TrophyManagement.DFA,
				TrophyManagement.ODA,
				TrophyManagement.DDA,
				TrophyManagement.RYA,
				TrophyManagement.GYA,
				TrophyManagement.WCMVP,
				TrophyManagement.WJMVP,
				TrophyManagement.CY
			};

			// Trophies flagged Minor get no card when the league has no minor league.
			if (!League.GameConfig.MinorLeague)
				trophyList.RemoveAll(x => x.Minor);

			foreach (var trophy in trophyList)
			{
				var card = new SimpleCardItem();
				card.Build(trophy.Name, trophy.Description, trophy.WinnerList.Count() > MaxTrophyShown);
				SetTrophyItems(trophy, card, MaxTrophyShown);

				// If the card already lists the whole history, it collapses back to
				// MaxTrophyShown; otherwise -1 asks for every entry. A history of 10 or fewer
				// entries stays at the cap either way.
				card.GetButton().OnClick = () =>
				{
					// View More / Less
					var max = card.Items.Count() == trophy.History.Count() ? MaxTrophyShown : -1;
					SetTrophyItems(trophy, card, max);
				};

				card.OnClick = () =>
				{
					// View More / Less
					var max = card.Items.Count() == trophy.History.Count() ? MaxTrophyShown : -1;
					SetTrophyItems(trophy, card, max);
				};

				if (trophy.Team)
					teamLayout.Children.Add(card);
				else playerLayout.Children.Add(card);
			}

			// Team rows come first, so SetActive(0, 0) selects the first team card, or the first
			// player card if there are no team cards.
			foreach (Xamarin.Forms.View card in teamLayout.Children)
				GameControllerArray.AddRow(new List<IGameController> { (SimpleCardItem)card });

			foreach (Xamarin.Forms.View card in playerLayout.Children)
				GameControllerArray.AddRow(new List<IGameController> { (SimpleCardItem)card });

			GameControllerArray.SetActive(0, 0);
		}

		private void SetGameController()
		{
			GameControllerArray.ScrollView = xLayout;

			// Only the vertical value y scrolls xLayout.
			LeftThumbStick = (x, y) =>
			{
				LayoutFactory.ScrollViewScroll(xLayout, svstk, y);
			};
		}

		void SetTrophyItems(Trophy trophy, SimpleCardItem card, int max)
		{
			var count = 0;

			if (max == -1)
			{
				max = trophy.History.Count();
				// viewless
				card.GetButton().Text = "VIEW LESS";
			}
			else card.GetButton().Text = "VIEW MORE";

			card.ClearItems();
			// Reversing puts the last-stored entries first, so 15 entries with max 10 show entries
			// 15 down to 6. Each entry splits on commas into a label, a team id for the logo, a
			// name and a value added in parentheses unless it is "0".
			var reverse = trophy.History.ToList();
			reverse.Reverse();
			foreach (var item in reverse)
			{
				if (count < max)
				{
					var list = item.Split(',');
					Team team = League.GetTeam(Convert.ToInt32(list[1]));
					card.AddItem(list[0],
						Controller.GetTeamLogo(team, ImageSize.Small),
						list[2] + (list[3] != "0" ? " (" + list[3] + ")" : "")
					);
				}
				count++;
			}
		}

		public override void SetColors()
		{
			xLayout.BackgroundColor = Theme.ContentColor;
		}

		public override void SetText()
		{
			Title = "Awards";
			Controller.SetTitle(Title);
		}

		public override void SetImages()
		{ }

		public override void SetGestures()
		{ }

		public override void SetToolbar()
		{ }
	}
}
