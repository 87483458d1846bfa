/*
 * Shows the user team's injured players who are not on injured reserve as a sortable table, built
 * fresh on each Build call from league data. Each row starts with its position in the list, and a
 * parallel ID list lets taps map back to players. A tap closes the page and passes the player ID
 * to the callback given to SetObserver, so SetObserver must run before any tap. A long press opens
 * that player's card on top.
 */
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Renderer;
using LANTALIO.View;
using LANTALIO.Visual;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LANTALIO.Lists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InjuryList : HLMPage
    {
        private DataListView ListView { get; set; }
        /// <summary>
        /// Callback for the chosen player ID; it stays null until SetObserver is called.
        /// </summary>
        private Action<int> Observer { get; set; }

        public InjuryList() : base(false)
        {
            InitializeComponent();

            // The constructor does not call Build, so the table stays empty until Build is called.
            Render();
        }

        public void Build()
        {
            // Clearing first lets Build run again without stacking a second table.
            listContainer.Children.Clear();
            SetText();

            // The first, unnamed column carries the row index that press handlers read back to
            // look up IDs.
            var headers = new string[] { ""," NAME", "POS", "OVR", "INJURY", "TIME" };
            var listItems = new List<string[]>();
            var ids = new List<int>();
            var index = 0;
            var injuredPlayers = League.GetInjuredPlayersNotIR(UserTeam);
            foreach (var player in injuredPlayers)
            {
                // Only the first entry in the player's Injuries is shown.
                var injury = player.Injuries.First();
                listItems.Add(new string[] { index.ToString(), " " + player.ShortFirstName + player.LastName, player.Position.ToString(),
                    player.Overall.ToString(), injury.InjuryType.ToString(), injury.GetRecoveryTimeString() });
                // ids grows in step with listItems, so the row with index 2 maps to ids[2].
                ids.Add(player.ID);
                index++;
            }

            ListView = new DataListView(listItems, headers, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
            // Widths follow the header order; width 0 hides the index column.
            ListView.Width = new[] { 0, Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.Position), Controller.GetListWidth(ListWidth.DoubleStat),
                Controller.GetListWidth(ListWidth.TripleStat), Controller.GetListWidth(ListWidth.TripleStat)};
            ListView.TextAlignment = new[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center, TextAlignment.Center};
            ListView.SetId(ids);
            ListView.LongPress = LongPress;
            ListView.Press = ListView_ItemTapped;
            ListView.Build();
            listContainer.Children.Add(ListView);

            //sort action for table columns
            ListView.AddHeaderClick(() => ListView.OrderBy(Enumerable.Order.ShortName, 1),1); //last name
            // Header click targets match column positions; the index column gets no sort.
            ListView.AddHeaderClick(() => ListView.OrderBy(Enumerable.Order.Text, 2),2); //pos
            ListView.AddHeaderClick(() => ListView.OrderBy(Enumerable.Order.Number, 3),3); //ovr
            ListView.AddHeaderClick(() => ListView.OrderBy(Enumerable.Order.Text, 4),4); //injury
            ListView.AddHeaderClick(() => ListView.OrderBy(Enumerable.Order.Text, 5),5); //time
        }
        private void ListView_ItemTapped(object o)
        {
            // The page is popped before the observer runs.
            Controller.Pop();
            // Text is parsed as the row index, for example "2" gives GetId(2).
            var index = Convert.ToInt32(((IOnClick)o).Text);
            var id = ListView.GetId(index);
            Observer(id);
        }
        private void LongPress(object o)
        {
            var index = Convert.ToInt32(((IOnClick)o).Text);
            Controller.Push(new PlayerCard(League.GetPlayer(ListView.GetId(index), true), true), true);
        }

        public override void SetColors()
        {
            stk.BackgroundColor = Theme.ContentColor;
        }
        public override void SetText()
        {
            Title = "Injured Players";
            Controller.SetTitle(Title);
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

        public void SetObserver(Action<int> observer)
        {
            Observer = observer;
        }
    }
}
