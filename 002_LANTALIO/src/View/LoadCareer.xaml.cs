/*
 * Lists the saved careers found under the Save folder, newest first, in a DataListView with a team
 * logo on each row. A tap opens a popup to load the normal save or the autosave, or to delete the
 * career. Constructor builds the list and runs again after a delete, so it first clears the
 * container and the game-controller rows. A tapped row is matched back to Saves by an index stored
 * in the row's first, zero-width column, so Saves and the rows must be built together. Loading
 * replaces the options popup with a waiting popup while Controller.Load runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Hockey_Legacy_2.Model;
using LANTALIO.Control;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Alert = LANTALIO.Notifications.Alert;
using ImageSize = LANTALIO.Enumerable.ImageSize;

namespace LANTALIO.View
{
    /// <summary>
    /// Saved careers, newest first. A tap offers LOAD (save.hlm), AUTOSAVE (auto.hlm) and DELETE.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadCareer : HLMPage
    {
        private DataListView Listview { get; set; }
        private List<SaveFile> Saves { get; set; }

        public LoadCareer() : base(false)
        {
            InitializeComponent();
            Render();
            Constructor();
        }

        private void Constructor()
        {
            listContainer.Children.Clear();
            GameControllerArray.ClearRows();

            // Every career is a folder under Save/ holding info.txt and its save files; folders
            // without any save are left out.
            League.FileLoad.GetFiles("/Save/");
            // Folders are sorted by last write time, newest first. Folders with neither a save nor
            // an autosave are then dropped, so the remaining rows keep that order.
            Saves = Directory.GetDirectories(League.FileLoad.Path() + "/Save/")
                .OrderByDescending(x => Directory.GetLastWriteTime(x))
                .Select(x => new SaveFile(x))
                .Where(x => x.HasSave() || x.HasAutoSave())
                .ToList();

            // With no career, only the placeholder text is shown, and no list or controller row is
            // added.
            if (Saves.Count == 0)
            {
                LayoutFactory.GetNothingYet(listContainer, "No saved career");
                return;
            }

            List<string[]> data = new List<string[]>();
            List<string[]> logos = new List<string[]>();
            string[] header = new string[] { "", "", "NAME", "YEAR", "CREATED" };
            int i = 0;
            foreach (SaveFile save in Saves)
            {
                // The first cell is the index in Saves, read back on a tap.
                data.Add(new string[] { i.ToString(), "", " " + save.Name, save.Year.ToString(), save.DateCreated });
                Team team = League.TeamList.FirstOrDefault(x => x.ID == save.TeamId);
                // logos runs parallel to data, and only its second column holds an image. That
                // cell stays empty when no team in League.TeamList has the save's TeamId.
                logos.Add(new string[] { "", team == null ? "" : Controller.GetTeamLogo(team, ImageSize.Small), "", "", "" });
                i++;
            }

            Listview = new DataListView(data, header, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement);
            // The widths line up with the header columns: 0 hides the index column and 30 is the
            // logo column.
            Listview.Width = new int[] { 0, 30, Controller.GetListWidth(ListWidth.Name) * 2, Controller.GetListWidth(ListWidth.DoubleStat), Controller.GetListWidth(ListWidth.Name) };
            Listview.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Center, TextAlignment.Start, TextAlignment.Center, TextAlignment.Center };
            Listview.AddImages(logos);
            Listview.Press = ItemTapped;
            Listview.Build();
            listContainer.Children.Add(Listview);

            GameControllerArray.AddListview(Listview, true);
            GameControllerArray.SetForceListViewScroll(Listview);
            GameControllerArray.SetActive(0, 0);
        }

        private async void ItemTapped(object o)
        {
            IOnClick item = (IOnClick)o;
            if (item == null || item.Text == null) return;
            // The hidden first cell holds the row's position, so a cell reading "2" selects
            // Saves[2]. This stays valid because Constructor always rebuilds Saves and the rows
            // together.
            SaveFile save = Saves[Convert.ToInt32(item.Text)];

            var buttons = LayoutFactory.GetButtons(new List<string>() { "LOAD", "AUTOSAVE", "DELETE", "CANCEL" }, new List<bool>() { false, false, false, true });

            buttons[0].OnClick = async () => await Load(save, false);
            buttons[1].OnClick = async () => await Load(save, true);
            buttons[2].OnClick = () =>
            {
                var confirm = LayoutFactory.GetButtons(new List<string>() { "DELETE", "CANCEL" }, new List<bool>() { false, true });
                // PopAllAsync closes both the confirmation popup and the options popup before the
                // list is rebuilt without the deleted career.
                confirm[0].OnClick = async () =>
                {
                    Controller.Delete(save);
                    await PopupNavigation.Instance.PopAllAsync();
                    Constructor();
                };
                // CANCEL here closes only the confirmation popup, which returns the user to the
                // options popup.
                confirm[1].OnClick = async () => await PopupNavigation.Instance.PopAsync();
                PopupNavigation.Instance.PushAsync(new Alert(null, "Are you sure?", "Deleting a file is permanent", confirm, true, false));
            };
            buttons[3].OnClick = async () => await PopupNavigation.Instance.PopAsync();

            // Buttons whose file is missing are removed after every handler is wired.
            if (!save.HasAutoSave()) buttons.RemoveAt(1);
            // The AUTOSAVE removal above has to run first. If LOAD were removed first, AUTOSAVE
            // would move to index 0 and RemoveAt(1) would remove DELETE instead.
            if (!save.HasSave()) buttons.RemoveAt(0);

            await PopupNavigation.Instance.PushAsync(new Alert(null, save.Name, "What would you like to do?", buttons, true, true));
        }

        /// <summary>
        /// Controller.Load closes the waiting popup itself and explains the error when it fails.
        /// </summary>
        private async System.Threading.Tasks.Task Load(SaveFile save, bool auto)
        {
            // The options popup closes before the waiting popup opens, so only the waiting popup
            // is up while Controller.Load runs. The waiting popup is popped here only when Load
            // returns true.
            await PopupNavigation.Instance.PopAsync(true);
            await PopupNavigation.Instance.PushAsync(new WaitingNotification("Please wait..."));
            if (Controller.Load(save, auto))
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
        }

        public override void SetColors()
        {
            stk.BackgroundColor = Theme.ContentColor;
        }

        public override void SetText()
        {
            Title = "Load Career";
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
            Controller.SetToolbarColor(Theme.HLMRed);
        }
    }
}
