/*
 * Builds the Trade page's visual tree from its markup at runtime and stores each named element in
 * a field of the same name, so the rest of the class can reach it. The one method first loads the
 * markup onto this page. That step creates the elements and registers their names in the page's
 * name scope. Only then does the method resolve each name with a typed lookup. Later uses of these
 * fields rely on this method having run, so it must be called before any handler or setup code
 * touches them.
 */
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using HLMCore.Model;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.View
{
	public partial class Trade : HLMPage
	{
		/// <summary>
		/// Loads the markup and then fills the element fields in one flat pass with no branching.
		/// The order of the lookups among themselves does not matter; they only need to come after
		/// the load.
		/// </summary>
		private void __InitComponentRuntime() {
			// Parses the markup tied to the Trade type and applies it to this instance. Before
			// this call the page has no children and no registered names, so a lookup placed above
			// it would find nothing.
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(global::LANTALIO.View.Trade));
			// Each lookup resolves a name in this page's name scope and casts the result to the
			// requested type. The generic argument must therefore match the element type declared
			// in the markup. An element that is renamed or removed from the markup leaves its
			// field null.
			stkMain = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stkMain");
			sv = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ScrollView>(this, "sv");
			xLayout = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "xLayout");
			ad = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.AdRenderer>(this, "ad");
			allTeamLayout = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "allTeamLayout");
			tradeLayout = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "tradeLayout");
			// The top and bottom halves mirror each other: each has one team header followed by
			// five trade cards, cardTop1 to cardTop5 here and cardBottom1 to cardBottom5 below.
			topTeamTrade = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.TradeTeamItem>(this, "topTeamTrade");
			cardTop1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.TradeCard>(this, "cardTop1");
			cardTop2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.TradeCard>(this, "cardTop2");
			cardTop3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.TradeCard>(this, "cardTop3");
			cardTop4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.TradeCard>(this, "cardTop4");
			cardTop5 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.TradeCard>(this, "cardTop5");
			bottomTeamTrade = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.TradeTeamItem>(this, "bottomTeamTrade");
			cardBottom1 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.TradeCard>(this, "cardBottom1");
			cardBottom2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.TradeCard>(this, "cardBottom2");
			cardBottom3 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.TradeCard>(this, "cardBottom3");
			cardBottom4 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.TradeCard>(this, "cardBottom4");
			cardBottom5 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.TradeCard>(this, "cardBottom5");
			lblRetainSalary = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.CustomLabel>(this, "lblRetainSalary");
			tradeProgress = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.PercentBar>(this, "tradeProgress");
			btnTrade = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.CustomButton>(this, "btnTrade");
			// stkTradeBlock is resolved as a ScrollView, not a StackLayout, so code that uses it
			// must treat it as a scroll container.
			stkTradeBlock = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ScrollView>(this, "stkTradeBlock");
			svll = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "svll");
			blockTeamInfo = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "blockTeamInfo");
			arrowLeft = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "arrowLeft");
			lblArrowLeft = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblArrowLeft");
			teamSelection = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "teamSelection");
			lblBlockTeamName = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.CustomLabel>(this, "lblBlockTeamName");
			lblBlockTeamDescription = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblBlockTeamDescription");
			arrowRight = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "arrowRight");
			lblArrowRight = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblArrowRight");
			picker = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Picker>(this, "picker");
			// The on-the-block and not-tradeable sections follow the same pattern. Each has an
			// outer layout, an edit badge, an empty-state label and a container, resolved in that
			// order.
			stkOnTheBlock = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stkOnTheBlock");
			blockEdit = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.Badge>(this, "blockEdit");
			lblNobodyTradeBlock = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblNobodyTradeBlock");
			onTheBlockContainer = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "onTheBlockContainer");
			stkNotTradeable = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stkNotTradeable");
			blockEditUntradeable = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.Badge>(this, "blockEditUntradeable");
			lblNobodyUntradeable = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblNobodyUntradeable");
			untradeableContainer = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "untradeableContainer");
			btnFindTrade = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.CustomButton>(this, "btnFindTrade");
			btnViewTradeBlock = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.CustomButton>(this, "btnViewTradeBlock");
			stkNeeds = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stkNeeds");
			stkSurplus = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stkSurplus");
			// bottomNav is the last element resolved here. A new named element added to the markup
			// needs its own lookup in this method before it can be reached through a field.
			bottomNav = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::LANTALIO.Renderer.BottomNavigation>(this, "bottomNav");
		}
	}
}
