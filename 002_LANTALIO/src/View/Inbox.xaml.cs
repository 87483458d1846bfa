/*
 * Shows the league's emails as a tappable list, newest first, and opens a tapped one on its own
 * page. The constructor copies the emails once into wrapping MessageTemplate rows, so later
 * changes to the league's email list don't appear here.
 */
using Xamarin.Forms;
using LANTALIO.Control;
using System.Collections.ObjectModel;
using System.Linq;
using LANTALIO.Visual;

namespace LANTALIO.View
{
    public partial class Inbox : HLMPage
    {
        ObservableCollection<MessageTemplate> Emails { get; set; }

        public Inbox() : base(true)
        {
            InitializeComponent();

            Render();

            // Newest message first.
            Emails = new ObservableCollection<MessageTemplate>(Hockey_Legacy_2.Model.League.Emails.AsEnumerable().Reverse().Select(x => new MessageTemplate(x)));
            // Because the rows sit in an ObservableCollection, adding to or removing from Emails
            // would update the list view.
            listview.ItemsSource = Emails;

            listview.ItemTapped += Listview_ItemTapped;
        }

        private void Listview_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Every item in the list is a MessageTemplate from Emails, so the cast holds and the
            // wrapped message is what gets pushed.
            Controller.Push(new InboxMessage(((MessageTemplate)e.Item).Message), true);
        }

        public override void SetColors()
        {
            layout.BackgroundColor = Theme.ItemColor;
            listview.BackgroundColor = Theme.ItemColor;
        }

        public override void SetText()
        {
            Title = "Inbox";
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

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
