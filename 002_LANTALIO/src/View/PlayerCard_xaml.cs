/*
 * Loads this page's XAML and then looks up each named element, so the rest of the partial class
 * can reach the header images, player info labels, rating dials, progression chart and the awards,
 * stats, numbers and history sections through fields. The loading call has to come first, because
 * the name lookups search the name scope that loading fills. Code that touches these fields needs
 * this method to have run beforehand.
 */
using Microcharts;
using Microcharts.Forms;
using FFImageLoading.Forms;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Extensions;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;

using LANTALIO.Control;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;

namespace LANTALIO.View{
	public partial class PlayerCard : HLMPage
	{
        /// <summary>
        /// Apart from the load, every line pairs a field with the x:Name of the same spelling in
        /// the markup. Renaming an element in the XAML means changing the matching string here too.
        /// </summary>
        private void __InitComponentRuntime() {
            // Parses the markup tied to the PlayerCard type into this instance, building the
            // element tree and registering its x:Name values in the page's name scope.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(PlayerCard));
            // Each lookup is generic by type, and FindByName casts the found element to that type.
            // The type requested here must therefore match what the markup declares for that name,
            // or the cast fails.
            scrollView = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.ScrollView>(this, "scrollView");
            xLayout = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "xLayout");
            stkTop = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "stkTop");
            gridHeader = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>(this, "gridHeader");
            gridTopRow = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>(this, "gridTopRow");
            stkRow = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "stkRow");
            imgWatchList = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "imgWatchList");
            imgLogo = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "imgLogo");
            imgFace = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "imgFace");
            stkContent = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "stkContent");
            framePlayerInfo = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Frame>(this, "framePlayerInfo");
            lblName = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblName");
            imgCountry = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Image>(this, "imgCountry");
            lblDescription = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblDescription");
            lblHeightWeight = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblHeightWeight");
            lblContract = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblContract");
            separatorPlayerInfo = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "separatorPlayerInfo");
            // Badge is the app's own control, taken from the LANTALIO namespaces imported above,
            // not a Xamarin.Forms type. The same holds for CircularProgressBar further down.
            badgePotential = Xamarin.Forms.NameScopeExtensions.FindByName<Badge>(this, "badgePotential");
            lblPotentialDesc = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblPotentialDesc");
            badgeInjury = Xamarin.Forms.NameScopeExtensions.FindByName<Badge>(this, "badgeInjury");
            lblInjuryDesc = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblInjuryDesc");
            badgeDiscipline = Xamarin.Forms.NameScopeExtensions.FindByName<Badge>(this, "badgeDiscipline");
            lblDisciplineDesc = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblDisciplineDesc");
            frameInjury = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Frame>(this, "frameInjury");
            lblInjury = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblInjury");
            stkInjury = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "stkInjury");
            frameRating = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Frame>(this, "frameRating");
            lblRating = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblRating");
            // The three rating dials are the only fields here not written in camel case.
            // References elsewhere must use these exact capitalised names.
            Overall = Xamarin.Forms.NameScopeExtensions.FindByName<CircularProgressBar>(this, "Overall");
            Offense = Xamarin.Forms.NameScopeExtensions.FindByName<CircularProgressBar>(this, "Offense");
            Defense = Xamarin.Forms.NameScopeExtensions.FindByName<CircularProgressBar>(this, "Defense");
            frameProgression = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Frame>(this, "frameProgression");
            lblProgression = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblProgression");
            lblProgressOvr = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblProgressOvr");
            // ChartView is the Microcharts.Forms host view, which displays whatever Microcharts
            // chart is assigned to it.
            chartProgression = Xamarin.Forms.NameScopeExtensions.FindByName<ChartView>(this, "chartProgression");
            lblProgressAge = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblProgressAge");
            frameAwards = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Frame>(this, "frameAwards");
            stkAwardsHeader = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "stkAwardsHeader");
            lblAwardsHeader = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblAwardsHeader");
            stkAwards = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "stkAwards");
            frameStats = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Frame>(this, "frameStats");
            stkStatsHeader = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "stkStatsHeader");
            lblStatsHeader = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblStatsHeader");
            badgeSeason = Xamarin.Forms.NameScopeExtensions.FindByName<Badge>(this, "badgeSeason");
            badgePlayoffs = Xamarin.Forms.NameScopeExtensions.FindByName<Badge>(this, "badgePlayoffs");
            badgeInternational = Xamarin.Forms.NameScopeExtensions.FindByName<Badge>(this, "badgeInternational");
            stkStats = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "stkStats");
            frameNumbers = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Frame>(this, "frameNumbers");
            lblNumbers = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblNumbers");
            stkNumbers = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.StackLayout>(this, "stkNumbers");
            frameHistory = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Frame>(this, "frameHistory");
            lblHistory = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Label>(this, "lblHistory");
            // Despite its label-style name, this element is looked up as a Badge, so it exposes
            // the Badge control's members rather than a Label's.
            lblViewTradeHistory = Xamarin.Forms.NameScopeExtensions.FindByName<Badge>(this, "lblViewTradeHistory");
            // Despite its stack-style name, this element is a Grid in the markup. Children added
            // to it are placed by Grid rows and columns rather than stacked.
            stkHistory = Xamarin.Forms.NameScopeExtensions.FindByName<Xamarin.Forms.Grid>(this, "stkHistory");
        }
    }
}
