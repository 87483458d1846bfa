/*
 * Base page for the app's screens: subclasses fill the Set* hooks, and Render and OnTeamChanged
 * run those hooks in a fixed order to build text, colors, images and gestures. Each toolbar action
 * is registered twice, as a page ToolbarItem and as a popup button, so it can be reached from the
 * toolbar or from a game controller's Y button. OnAppearing asks the subclass to rebuild the
 * toolbar, swaps it into the page and may show an interstitial ad. Controller input arrives
 * through the public Action properties that the constructor sets up.
 */
using System;
using System.Collections.Generic;
using LANTALIO.Control;
using LANTALIO.Notifications;
using Hockey_Legacy_2.Model;
using LANTALIO.Renderer;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Alert = LANTALIO.Notifications.Alert;
namespace LANTALIO.Visual
{
	public abstract class HLMPage:ContentPage,IOnTeamChanged
	{
		public abstract void SetText ();
		public abstract void SetColors ();
		public abstract void SetImages ();
		public abstract void SetGestures ();
		public abstract void SetToolbar ();
		bool IsRunning = false;
		public Theme Theme { get { return Controller.UserConfig.Theme; } }
		public Team UserTeam { get { return Controller.UserTeam; } }
		public Team ActiveTeam { get { return League.ActiveTeam; } }
		public Team MinorUserTeam { get { return League.MinorUserTeam; } }
		public const int SCROLL_SPEED = 8;
		public List<ToolbarItem>Toolbar { get; set; }
		private bool ShowAd { get; set; }

		public Action ButtonA { get; set; }

		public Action<bool> Shoulder { get; set; }

		public Action<bool> Trigger { get; set; }

		public Action<bool> ThumbStick { get; set; }

		public Action ButtonY { get; set; }

		public Action ButtonX { get; set; }

		public Action<float, float> LeftThumbStick { get; set; }

		public Action<int> Pad { get; set; }
		public HLMPage (bool showAd=true)
		{
			Toolbar = new List<ToolbarItem> ();
			Controller.IsGestureEnabled (true);
			ShowAd = showAd;
			GameControllerArray = new GameControllerArray ();
			// Pad positions map 0 to left, 1 to up and 2 to right; any other value means down.
			Pad = (position) => {

				if (position == 2) {
					GameControllerArray.Right();
				}else if (position ==0) 
				{
					GameControllerArray.Left();
				}else if (position ==1)
				{
					GameControllerArray.Up();
				}else 
				{
					GameControllerArray.Down();
				}
			};
			ButtonA = () =>
			{
				GameControllerArray.Get ()?.GCButtonA ();
			};
			ButtonY = () => {
				// With only the CANCEL button present (Count 1) a popup still opens; with exactly
				// one added action plus CANCEL (Count 2), that action runs directly without a
				// popup.
				if (ToolbarNotificationButtons == null)
					return;
				if (ToolbarNotificationButtons.Count == 2) {
					ToolbarNotificationButtons[0].OnClick();
				} else {
					PopupNavigation.Instance.PushAsync (new Alert (Hockey_Legacy_2.Model.League.ActiveTeam, "", "What would you like to do?", ToolbarNotificationButtons), true);
				}

			};
		}
		protected GameControllerArray GameControllerArray { get; set; }
		public void Render ()
		{
			SetText ();
			SetColors ();
			SetImages ();
			SetGestures ();
			SetUniqueGestures ();
		}
		public virtual void SetUniqueGestures ()
		{
		}
		System.Object _lockObject = new System.Object ();
		public void AddToolbarItem (string name, string icon, Action onClick)
		{
			Toolbar.Add (new ToolbarItem (name, icon, () => {
				// The lock makes the check-and-set of IsRunning one step, so a second tap while
				// onClick is still running is ignored.
				lock (_lockObject) {
					if (IsRunning)
						return;
					IsRunning = true;
				}
				onClick ();
				IsRunning = false;
			}));
			var b = LayoutFactory.GetButtons(new List<string>(){ name.ToUpper() },new List<bool>(){ false }) [0];
			b.OnClick = () => 
			{
				if(Controller.GetNotificationStackCount()>0)
				PopupNavigation.Instance.PopAsync(true);
				onClick();
			};
			// Inserting at Count-1 keeps CANCEL as the last button. This needs InitToolbar to have
			// run first, because the list is null until then.
			ToolbarNotificationButtons.Insert (ToolbarNotificationButtons.Count - 1, b);
		}
		protected List<CustomButton>ToolbarNotificationButtons { get; set; }
		public void InitToolbar ()
		{
			Toolbar = new List<ToolbarItem> ();
			ToolbarNotificationButtons = new List<CustomButton>();
			var c=LayoutFactory.GetButtons (new List<string> () { "CANCEL" }, new List<bool> () { true })[0];
			c.OnClick = () => 
			{
				PopupNavigation.Instance.PopAsync(true);
			};
			ToolbarNotificationButtons.Add (c);
		}
		/// <summary>
		/// Reruns the same hooks as Render except SetUniqueGestures, so page-specific gestures are
		/// not registered again when the team changes.
		/// </summary>
		public virtual void OnTeamChanged()
		{
			SetText ();
			SetColors ();
			SetImages ();
			SetGestures ();
		}
		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			Controller.SetActivePage (this.GetType ().Name);
			SetToolbar ();
			// The page's items are cleared before the rebuilt Toolbar is copied in, so items do
			// not pile up each time the page appears.
			ToolbarItems.Clear ();
			foreach (var item in Toolbar) {
				ToolbarItems.Add (item);
			}
			if (ShowAd && Controller.App.MustShowIntersitial > 0) {
				Controller.RemoveIntersitial ();
				Controller.Intersitial ();
			}
		}
		public virtual StackLayout GetPopupContent ()
		{
			return null;
		}
	}
}
