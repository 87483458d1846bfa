// Out of the build (LANTALIO.csproj removes this file): moved here from Lineup.Layout.cs.
// Lineup logic written against an API that exists nowhere in this program (LANTALIO.Model.Entity,
// LANTALIO.Control.Visual.HLMDraw, HLMHelper, SelectedTeam, SwitchToLineup, SetLineup, ...).
// The page's real logic is in Lineup.xaml.cs, Lineup.Setup.cs, Lineup.PlayerCards.cs and Lineup.Moves.cs;
// its code-built UI stays in Lineup.Layout.cs.
using HLM;
using LANTALIO.Control;
using LANTALIO.Control.ActionPerformer;
using LANTALIO.Control.DataLocalization;
using LANTALIO.Control.DataOperator;   // HLMDataOperator
using LANTALIO.Control.DataPasser;
using LANTALIO.Control.GameplayController;
using LANTALIO.Control.Localization;
using LANTALIO.Control.Table;
using LANTALIO.Control.Visual;
using LANTALIO.Model;
using LANTALIO.Model.Entity;
using LANTALIO.Model.GameRule;
using LANTALIO.Model.Type;
using LANTALIO.Model.Visual;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Xamarin.Forms;
using static LANTALIO.Model.GameRule.HLMGameplayRule;
using static LANTALIO.Model.HLMConstant;
using static LANTALIO.Model.HLMEnum;
using Debug = System.Diagnostics.Debug;

namespace LANTALIO.View
{
    public partial class Lineup : HLMPage, IOnTeamChanged
    {

        /// <summary>
        /// Four sequences of FlipPositionButton are declared together under these names; each is
        /// null until it is assigned.
        /// </summary>
        System.Collections.Generic.IEnumerable<LANTALIO.Renderer.FlipPositionButton> veableplabtn, veableslabtn, veabledlabtn, veableslbtn;
        bool isStartControl = false;

        // set total of cap hit for every team
        Tuple<float,float> total7Base = null;
        /// <summary>
        /// Both totals start null, and OnTeamChanged sets them back to null, so totals held for one
        /// team are not kept after switching to another.
        /// </summary>
        Tuple<float, float, float, float, float> total9Base = null;

        // Tuple for team lineups
        System.Collections.Generic.List< Tuple<
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>> > myLinups;

        //List of team database saved in tuple
        System.Collections.Generic.List<Tuple<
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>,
            System.Collections.Generic.List<LANTALIO.Model.Entity.Player>> > db_Linups;

        /// <summary>
        /// stats and bd start null, and DrawStatus draws nothing until both are set.
        /// </summary>
        Label[] stats = null;
        BoxView[] bd = null;


        /// <summary>
        /// scratchListO and scratchListD are both handed to draw.Scratch, and injuredList to
        /// draw.Injured, at the end of Draw after the field is drawn.
        /// </summary>
        Xamarin.Forms.View[] scratchListO;
        Xamarin.Forms.View[] scratchListD;
        Xamarin.Forms.View[] injuredList;
        Xamarin.Forms.View[] injuredListCheck;

        /// <summary>
        /// Only allocates containers and draws nothing itself: three entries in myLinups, each of
        /// four empty player lists, and thirty-two entries in db_Linups.
        /// </summary>
        public Lineup()
        {
            // InitializeComponent runs first so the XAML-declared elements that Draw later binds,
            // such as PP1 and PK1, exist before any lineup data is built.
            InitializeComponent();

            // myLineups: manage lineups locally
            myLinups = new System.Collections.Generic.List<Tuple<
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>
                >>();

            // initialize three priods' lineups
            for (int i = 0; i < 3; i++)
                myLinups.Add(new Tuple<
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>
                >(
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>()));
            
            // db_Linups: manage lineups globally
            db_Linups = new System.Collections.Generic.List<Tuple<
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>
                >

                >();

            // Adds 32 entries, each a tuple of sixteen empty player lists, so every slot can be
            // read and filled at once without null checks.
            for (int i = 0; i < 32; i++)
                db_Linups.Add(new Tuple<
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>,
                System.Collections.Generic.List<Model.Entity.Player>
                >(
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>(),
                new System.Collections.Generic.List<Model.Entity.Player>()));

        }

        /// <summary>
        /// Builds its own HLMDraw instance instead of using the shared draw field and passes both
        /// arrays to it; the early return keeps it from running while either array is unset.
        /// </summary>
        private void DrawStatus() {
            if (stats == null || bd == null) return;
            LANTALIO.Control.Visual.HLMDraw draw = new Control.Visual.HLMDraw();
            draw.Draw(stats, bd);
        }

        /// <summary>
        /// Handles a team switch in a fixed order: the tab is recoloured, SetLineup loads the
        /// selected team, the two cap totals are cleared, and only then do Draw and DrawStatus
        /// render. Running Draw earlier would bind the elements to the lines of the team shown
        /// before.
        /// </summary>
        public void OnTeamChanged() {
            // UI - changing the color of tab
            draw.Tab(tab);


            // This fix the bug when changing tab and stay in Edit Line MODE
            // for offseason or trainingcamp
            SwitchToLineup();

            // Setting the team on the lineup
            this.SetLineup();

            // reset total of cap in form control
            this.total7Base = null;
            this.total9Base = null;

            SwitchToLineup();
            // draw team's lineup
            this.Draw();

            // draw status
            this.DrawStatus();
        }


        // this for Field
        Xamarin.Forms.View[] FlipExtraPosition = null;
        /// <summary>
        /// Each of these view arrays starts null; Draw binds through named elements such as PP1 and
        /// PK1 instead of reading them.
        /// </summary>
        Xamarin.Forms.View[] FlipOffensePosition = null;
        Xamarin.Forms.View[] FlipDefensePosition = null;
        Xamarin.Forms.View[] FlipGoaliePosition = null;
        Xamarin.Forms.View[] FlipSpecialUnitPosition = null;

        // this for LabelField
        Xamarin.Forms.View[] LabelPosition = null;
        Xamarin.Forms.View[] LabelSpecialUnitPosition = null;

        // this for Manage Special Unit
        Xamarin.Forms.View[] SpecialUnitLines = null;
        Xamarin.Forms.View[] PowerPlayLines = null;
        Xamarin.Forms.View[] PenaltyKillLines = null;

        // this for Block Team
        Block[] SpecialUnitBlock = null;

        // this for Chemistry
        Xamarin.Forms.View[] ChemistryObjects = null;
        Xamarin.Forms.View[] NormalLines = null;

        /// <summary>
        /// Shared by OnTeamChanged, which recolours the tab through it, and by Draw, which renders
        /// the buttons, the field, the scratch list and the injured list through it.
        /// </summary>
        LANTALIO.Control.Visual.HLMDraw draw = new Control.Visual.HLMDraw();


        /// <summary>
        /// Binds the special-unit elements to fixed slots of SelectedTeam.db_Lines, then gathers
        /// playing, injured and scratched players and passes them to draw in this order: buttons,
        /// the stk5on5 field, scratch list, injured list. SelectedTeam must already be set, as
        /// OnTeamChanged does through SetLineup beforehand.
        /// </summary>
        private void Draw() {


            // ***** DRAW LINEUP ******* //

            // MANAGE SPECIAL UNIT
            // set all special units to default lines
            this.PP1.BindingContext = this.SelectedTeam.db_Lines[32];
            // PP1 to PP6 take db_Lines slots 32 to 37, one slot each in order, so PP2 here is slot
            // 33.
            this.PP2.BindingContext = this.SelectedTeam.db_Lines[33];
            this.PP3.BindingContext = this.SelectedTeam.db_Lines[34];
            this.PP4.BindingContext = this.SelectedTeam.db_Lines[35];
            this.PP5.BindingContext = this.SelectedTeam.db_Lines[36];
            this.PP6.BindingContext = this.SelectedTeam.db_Lines[37];


            // Each second set sits 8 slots after its first: PP1_2 to PP6_2 take slots 40 to 45.
            this.PP1_2.BindingContext = this.SelectedTeam.db_Lines[32 + 8];
            this.PP2_2.BindingContext = this.SelectedTeam.db_Lines[33 + 8];
            this.PP3_2.BindingContext = this.SelectedTeam.db_Lines[34 + 8];
            this.PP4_2.BindingContext = this.SelectedTeam.db_Lines[35 + 8];
            this.PP5_2.BindingContext = this.SelectedTeam.db_Lines[36 + 8];
            this.PP6_2.BindingContext = this.SelectedTeam.db_Lines[37 + 8];


            // PK1 to PK5 take slots 38 to 42, continuing right after PP6 at 37.
            this.PK1.BindingContext = this.SelectedTeam.db_Lines[38];
            this.PK2.BindingContext = this.SelectedTeam.db_Lines[39];
            this.PK3.BindingContext = this.SelectedTeam.db_Lines[40];
            this.PK4.BindingContext = this.SelectedTeam.db_Lines[41];
            this.PK5.BindingContext = this.SelectedTeam.db_Lines[42];



            // The same +8 offset puts PK1_2 to PK5_2 at slots 46 to 50, so db_Lines needs at least
            // 51 entries for these reads to succeed.
            this.PK1_2.BindingContext = this.SelectedTeam.db_Lines[38 + 8];
            this.PK2_2.BindingContext = this.SelectedTeam.db_Lines[39 + 8];
            this.PK3_2.BindingContext = this.SelectedTeam.db_Lines[40 + 8];
            this.PK4_2.BindingContext = this.SelectedTeam.db_Lines[41 + 8];
            this.PK5_2.BindingContext = this.SelectedTeam.db_Lines[42 + 8];

            // binding players into lineup


            // get playing units
            var playingUnits = HLMHelper.GetLineupPlayers(this.SelectedTeam);

            // get injured units
            var injuredUnits = HLMHelper.GetInjuredPlayers(this.SelectedTeam);

            // Scratched players come from the team's db_Players collection, while the two helper
            // calls above take the whole team.
            var scratched = HLMHelper.GetScratchedPlayers(this.SelectedTeam.db_Players);

            // draw lineups
            // draw object as default
            draw.StatusAllButton(this.SelectedTeam, this.playingAllButton, playingUnits, scratched, injuredUnits);
            // draw field as default
            draw.PlayingField5OnField(playingUnits, this.SelectedTeam, this.stk5on5);
            // draw scratch list that always the last thing to be drawn
            draw.Scratch(this.scratchListO, this.scratchListD, scratched, this.SelectedTeam);
            // Like draw.StatusAllButton, draw.Injured receives both the injured and the scratched
            // players, together with the selected team.
            draw.Injured(injuredList, injuredUnits, scratched, this.SelectedTeam);
        }


    }
}
