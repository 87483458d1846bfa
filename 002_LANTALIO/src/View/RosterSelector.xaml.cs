/*
 * Shows the stored rosters as a table and lets the user act on a roster by tapping its row.
 * Constructor rebuilds the whole table from Controller.Rosters on every change and records the
 * shown rosters in Listed. ListView_ItemTapped uses the index in the tapped row's hidden first
 * cell to find the roster in Listed. The tap opens a popup menu whose actions (set active, rename,
 * delete, duplicate, merge, export) change the rosters and then call Constructor again. Pro users
 * can also import a zipped roster file, which is unpacked into its own folder and added to the
 * list if it is valid.
 */
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Notifications;
using LANTALIO.Renderer;
using LANTALIO.Visual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Hockey_Legacy_2.Model;
using Rg.Plugins.Popup.Services;
using HLMCore.Model;
using System;
using System.IO;
using Xamarin.Essentials;
using Plugin.Connectivity;
using System.IO.Compression;
using System.Linq;
using Alert = LANTALIO.Notifications.Alert;
using Device = Xamarin.Forms.Device;

namespace LANTALIO.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RosterSelector : HLMPage
    {
        /// <summary>
        /// Replaced by a new DataListView each time Constructor runs, so it always refers to the
        /// table currently on screen.
        /// </summary>
        DataListView Listview { get; set; }
        /// <summary>
        /// The rosters as listed (filtered for non-Pro users), in row order.
        /// </summary>
        List<Roster> Listed { get; set; }

        /// <summary>
        /// Render runs before Constructor; the import button is wired afterwards and hidden for
        /// non-Pro users, so only Pro users can import.
        /// </summary>
        public RosterSelector() : base(false)
        {
            InitializeComponent();
            Render();
            Constructor();
            btnImport.OnClick = ImportOnClick;

            if (!Controller.App.Pro) btnImport.IsVisible = false;
        }

        /// <summary>
        /// Picks a file, copies it to a uniquely named archive under the personal Rosters folder,
        /// unpacks it into a folder of the same name without the extension, deletes the archive,
        /// and adds the result as a roster if it passes IsValid. Any exception thrown along the way
        /// is caught and reported as "Import failed".
        /// </summary>
        async void ImportOnClick()
        {
            try
            {
                var result = await Plugin.FilePicker.CrossFilePicker.Current.PickFile();
                if (result != null)
                {
                    string FileName = result.FileName;
                    string Text = System.Text.Encoding.UTF8.GetString(result.DataArray);

                    // Only the text after the last dot is checked, and the check is
                    // case-sensitive: "my.roster.zip" gives "zip" and is accepted, while
                    // "ROSTER.HLR" is rejected as an invalid format.
                    if (FileName.Split('.').Last() == "hlr" || FileName.Split('.').Last() == "zip")
                    {
                        // A new GUID per import gives each imported roster its own file and folder
                        // name, so imports never write over each other.
                        string Name = System.Guid.NewGuid().ToString();

                        string path = Controller.GetPersonnalPath() + "/Rosters/" + "roster" + Name + ".hlr";
                        var input = result.GetStream();
                        // FileMode.Create truncates an existing file, so the second stream writes
                        // the picked content into an empty file.
                        using (System.IO.FileStream s = new System.IO.FileStream(path, System.IO.FileMode.Create)) s.Write(new byte[0], 0, 0);
                        using (System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write)) input.CopyTo(stream);
                        // The .hlr file is read as a zip archive here; a file that is not a valid
                        // archive throws and ends in the catch below.
                        ZipFile.ExtractToDirectory(path, path.Replace(".hlr", ""));
                        File.Delete(path);
                        // Removes a "_MACOSX" folder from the Rosters folder under MyDocuments, if
                        // there is one, before the roster is loaded.
                        if (Directory.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Rosters/_MACOSX")) Directory.Delete(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Rosters/_MACOSX", true);

                        Roster r = new Roster(path.Replace(".hlr", ""));
                        // An invalid roster is not added to Controller.Rosters, so it never
                        // appears in the list.
                        if (r.IsValid())
                        {
                            Controller.Rosters.Add(r);
                            Constructor();
                            Controller.Notification("Roster imported", NotificationType.Success);
                        }
                        else
                        {
                            Controller.Notification("Invalid roster", NotificationType.Error);
                        }
                    }
                    else
                    {
                        Controller.Notification("Invalid format", NotificationType.Error);
                    }
                }
            }
            catch (System.Exception)
            {
                Controller.Notification("Import failed", NotificationType.Error);
            }
        }

        /// <summary>
        /// Rebuilds the roster table from scratch: clears the container, builds parallel per-row
        /// lists of cell text, font attributes and colours, then builds the DataListView and
        /// registers it for controller navigation. It runs on page creation and after every change
        /// that adds, removes, renames or activates a roster.
        /// </summary>
        void Constructor()
        {
            listContainer.Children.Clear();
            List<string[]> Content = new List<string[]>();
            List<Xamarin.Forms.FontAttributes[]> Styles = new List<Xamarin.Forms.FontAttributes[]>();
            List<Xamarin.Forms.Color[]> Colors = new List<Xamarin.Forms.Color[]>();
            List<int> id = new List<int>();
            // The first column has an empty header and holds each row's index; its width is set to
            // 0 below, so the index is stored in the row but not shown.
            string[] columns = new string[] { "", "NAME", "SIZE" };

            int count = 0;
            List<Roster> Rosters = Controller.Rosters.ToList();
            // Non-Pro users only see rosters whose Editable flag is false.
            if (!Controller.App.Pro) Rosters = Controller.Rosters.Where(x => x.Editable == false).ToList();
            // Kept for ListView_ItemTapped, which turns the index in a row's first cell back into
            // the roster at that position.
            Listed = Rosters;
            foreach (Roster r in Rosters)
            {
                float Size = r.GetSize();
                // The size is formatted with two decimals and any comma becomes a dot, so 1.5
                // shows as "1.50MB" even in a culture that writes "1,50".
                Content.Add(new string[] {
                    count+"",
                    " "+r.Name,
                    Size.ToString("0.00").Replace(",", ".")+"MB"
                });
                // For the active roster the name and size cells are bold and, below, the name
                // turns green; every other row keeps the plain style and the default colours.
                Styles.Add(new Xamarin.Forms.FontAttributes[] {
                    Xamarin.Forms.FontAttributes.None,
                    r == League.ActiveRoster ? Xamarin.Forms.FontAttributes.Bold : Xamarin.Forms.FontAttributes.None,
                    r == League.ActiveRoster ? Xamarin.Forms.FontAttributes.Bold : Xamarin.Forms.FontAttributes.None
                });
                // One colour per column, matching the three entries in columns.
                Xamarin.Forms.Color[] colorRow = LayoutFactory.GenerateTextColorArray(columns.Length);
                if (r == League.ActiveRoster)
                {
                    colorRow[1] = Xamarin.Forms.Color.Green;
                }
                Colors.Add(colorRow);
                count++;
            }

            Listview = new DataListView(
                Content, columns, Theme.RowColor, Theme.AlternateRowColor, ListViewCachingStrategy.RecycleElement
            );
            // Widths and alignments are given per column in the same order as columns; the zero
            // width hides the index column.
            Listview.Width = new int[] { 0, Controller.GetListWidth(ListWidth.Name), Controller.GetListWidth(ListWidth.TripleStat) };
            Listview.TextAlignment = new TextAlignment[] { TextAlignment.Center, TextAlignment.Start, TextAlignment.Center };
            Listview.FontAttributes = Styles;
            Listview.TextColor = Colors;
            Listview.SetId(id);
            // A tap on a row goes to ListView_ItemTapped.
            Listview.Press = ListView_ItemTapped;
            Listview.Build();
            listContainer.Children.Add(Listview);

            // The list is registered first, then the import button as the next row, and focus
            // starts at row 0, column 0, which is the list.
            GameControllerArray.AddListview(Listview, false);
            GameControllerArray.SetForceListViewScroll(Listview);
            GameControllerArray.AddRow(new List<IGameController>() { btnImport });
            GameControllerArray.SetActive(0, 0);
        }

        /// <summary>
        /// Turns a tap into an action menu for that roster. Non-Pro users only get "SET ACTIVE" and
        /// "CANCEL". Pro users get a set that depends on whether the roster is active and whether
        /// it is editable. The "pro" list holds one flag per option and is passed with Options to
        /// LayoutFactory.GetButtons, so every removal from Options is matched by a removal from
        /// pro.
        /// </summary>
        private async void ListView_ItemTapped(object o)
        {
            IOnClick item = (IOnClick)o;
            // A null argument passes the cast and is caught here, as is a row with no text.
            if (item == null || item.Text == null) { Controller.Notification("An error occured. Reload the page", NotificationType.Error); return; }
            int index = Convert.ToInt32(item.Text);
            // The first cell of each row holds its position in the list built by Constructor, so
            // that number is used here to look the roster up in the rosters listed.
            Roster roster = Listed[index];
            if (roster != null)
            {
                #region standard
                if (!Controller.App.Pro)
                {
                    List<string> Options = new List<string>() { "SET ACTIVE", "CANCEL" };
                    List<bool> pro = new List<bool>() { false, true };
                    // The active roster cannot be set active again, so only "CANCEL" is left for
                    // it.
                    if (roster == League.ActiveRoster)
                    {
                        Options.RemoveAt(0);
                        pro.RemoveAt(0);
                    }
                    List<CustomButton> btns = LayoutFactory.GetButtons(Options, pro);
                    if (roster != League.ActiveRoster)
                    {
                        // btns[0] is "SET ACTIVE" here, because that option is removed only for
                        // the active roster.
                        btns[0].OnClick = async () =>
                        {
                            // The current active roster's flag is cleared before the switch. If
                            // loading the new roster throws, every flag is cleared again and the
                            // earlier roster is made active again, so the previous state is
                            // restored.
                            var active = Controller.Rosters.FirstOrDefault(x => x.Active);
                            if (active != null) active.SetActive(false);
                            try
                            {
                                League.SetActiveRoster(roster);
                                Constructor();
                                await PopupNavigation.Instance.PopAsync();
                            }
                            catch (Exception)
                            {
                                var active2 = Controller.Rosters.FirstOrDefault(x => x.Active);
                                if (active2 != null) active2.SetActive(false);
                                League.SetActiveRoster(active);
                                Controller.Notification("Can't load roster", NotificationType.Error);
                            }
                        };
                    }
                    // The last button is always "CANCEL", whatever was removed before it.
                    btns[Options.Count - 1].OnClick = async () => await PopupNavigation.Instance.PopAsync();

                    await PopupNavigation.Instance.PushAsync(new Alert(null, "What would you like to do?", "", btns));
                }
                #endregion
                #region pro
                else
                {
                    List<string> Options = new List<string>() { "SET ACTIVE", "RENAME", "DELETE", "DUPLICATE", "MERGE", "EXPORT", "CANCEL" };
                    List<bool> pro = new List<bool>() { false, false, false, false, false, false, true };

                    // Starts at 0 and is raised once for each action that gets a handler below.
                    int shift = 0;
                    if (roster == League.ActiveRoster)
                    {
                        // For the active roster only "SET ACTIVE" is dropped, so "MERGE" is
                        // offered only for the active roster.
                        Options.RemoveAt(0);
                        pro.RemoveAt(0);
                    }
                    else
                    {
                        Options.RemoveAll(x => x == "MERGE");
                        // Removing the first flag instead of MERGE's own keeps the two lists the
                        // same length and still correct, because every flag except the last
                        // ("CANCEL") is false.
                        pro.RemoveAt(0);
                    }
                    // A roster that is not editable loses "RENAME", "DELETE", "EXPORT" and
                    // "MERGE". The first three are always still in the list at this point, so
                    // IndexOf finds them. "MERGE" may already be gone, which is why its index is
                    // checked. For example, an inactive roster that is not editable ends with "SET
                    // ACTIVE", "DUPLICATE", "CANCEL".
                    if (!roster.Editable)
                    {
                        int missing = Options.IndexOf("RENAME");
                        Options.RemoveAt(missing);
                        pro.RemoveAt(missing);

                        missing = Options.IndexOf("DELETE");
                        Options.RemoveAt(missing);
                        pro.RemoveAt(missing);

                        missing = Options.IndexOf("EXPORT");
                        Options.RemoveAt(missing);
                        pro.RemoveAt(missing);

                        missing = Options.IndexOf("MERGE");
                        if (missing >= 0)
                        {
                            Options.RemoveAt(missing);
                            pro.RemoveAt(missing);
                        }
                    }

                    // The set of buttons varies, so the handlers below find buttons by their text
                    // rather than by a fixed position, except for "SET ACTIVE" (always first when
                    // present) and "CANCEL" (always last).
                    List<CustomButton> btns = LayoutFactory.GetButtons(Options, pro);
                    if (roster != League.ActiveRoster)
                    {
                        // Same switch-and-restore logic as the standard menu above.
                        btns[0].OnClick = async () =>
                        {
                            var active = Controller.Rosters.FirstOrDefault(x => x.Active);
                            if (active != null) active.SetActive(false);
                            try
                            {
                                League.SetActiveRoster(roster);
                                Constructor();
                                await PopupNavigation.Instance.PopAsync();
                            }
                            catch (Exception)
                            {
                                var active2 = Controller.Rosters.FirstOrDefault(x => x.Active);
                                if (active2 != null) active2.SetActive(false);
                                League.SetActiveRoster(active);
                                Controller.Notification("Can't load roster", NotificationType.Error);
                            }
                        };
                        shift++;
                    }
                    else if (roster.Editable)
                    {
                        Action action = () => PopupNavigation.Instance.PushAsync(new RosterMerge(roster));
                        btns[btns.IndexOf(btns.First(x => x.Text == "MERGE"))].OnClick = action;
                    }
                    if (roster.Editable)
                    {
                        // Opens a dismissable popup with a text field and a confirm button. Text
                        // that is empty or only whitespace shows "Required" on the field. Any
                        // other text has every "/" removed ("A/B" becomes "AB"), is used as the
                        // new name, and the list is rebuilt.
                        btns[btns.IndexOf(btns.First(x => x.Text == "RENAME"))].OnClick = () =>
                        {
                            StackLayout layout = new StackLayout() { Orientation = StackOrientation.Vertical };
                            layout.Padding = 20;
                            TextField tf = new TextField();
                            tf.Build("");
                            CustomButton confirm = new CustomButton();
                            confirm.BackgroundColor = Theme.HLMRed;
                            confirm.TextColor = Xamarin.Forms.Color.White;
                            confirm.Text = "CONFIRM";
                            confirm.OnClick = () =>
                            {
                                if (string.IsNullOrEmpty(tf.Text) || string.IsNullOrWhiteSpace(tf.Text))
                                {
                                    tf.SetError(true);
                                    tf.SetErrorText("Required");
                                }
                                else
                                {
                                    roster.Rename(tf.Text.Replace("/", ""));
                                    Constructor();
                                    // PopAllAsync closes both the rename popup and the action menu
                                    // under it.
                                    PopupNavigation.Instance.PopAllAsync();
                                }
                            };
                            confirm.Build();
                            layout.Children.Add(tf);
                            layout.Children.Add(confirm);
                            Alert alert = new Alert(layout);
                            alert.SetDismissable(true);
                            PopupNavigation.Instance.PushAsync(alert);
                        };
                        shift++;

                        // Asks for confirmation first. "NO" closes only the confirmation popup.
                        btns[btns.IndexOf(btns.First(x => x.Text == "DELETE"))].OnClick = () =>
                        {
                            List<CustomButton> confirmBtns = LayoutFactory.GetButtons(new List<string>() { "YES", "NO" }, new List<bool>() { false, true });

                            confirmBtns[0].OnClick = async () =>
                            {
                                // Before the active roster is deleted, the first other roster in
                                // Controller.Rosters becomes active, so some roster stays active
                                // after the deletion.
                                if (League.ActiveRoster == roster)
                                {
                                    League.ActiveRoster = Controller.Rosters.First(x => x != roster);
                                    League.ActiveRoster.SetActive(true);
                                }
                                roster.Delete();
                                Controller.Rosters.Remove(roster);
                                Constructor();
                                await PopupNavigation.Instance.PopAllAsync();
                            };
                            confirmBtns[1].OnClick = async () => await PopupNavigation.Instance.PopAsync();

                            PopupNavigation.Instance.PushAsync(new Alert(null, "Are you sure?", "", confirmBtns));
                        };
                        shift++;

                        // Offers export either to the device or by email, depending on the
                        // platform, or to the community. The first button reads "DEVICE" on every
                        // platform except iOS and "EMAIL" on iOS.
                        btns[btns.IndexOf(btns.First(x => x.Text == "EXPORT"))].OnClick = () =>
                        {
                            bool onDevice = Device.RuntimePlatform != Device.iOS;
                            List<CustomButton> exportBtn = LayoutFactory.GetButtons(new List<string>() { onDevice ? "DEVICE" : "EMAIL", "COMMUNITY", "CANCEL" }, new List<bool>() { false, false, true });
                            exportBtn[0].OnClick = async () =>
                            {
                                if (onDevice)
                                {
                                    string path = DependencyService.Get<IHLM>().GetDownloadFolderPath();
                                    // An empty folder path is reported as a permission request,
                                    // and the user has to tap again once permission is given.
                                    if (path == "")
                                    {
                                        Controller.Notification("Requiring permission, try again", NotificationType.Warning);
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // The parts are joined with no padding or separators,
                                            // so month 3 and day 7 become "37". The file name
                                            // therefore has no fixed width.
                                            string Date = string.Concat(new string[] { DateTime.Now.Date.Year.ToString(), DateTime.Now.Date.Month.ToString(), DateTime.Now.Date.Day.ToString(), DateTime.Now.Hour.ToString(), DateTime.Now.Minute.ToString(), DateTime.Now.Second.ToString() });
                                            roster.Duplicate(path, "roster" + Date);
                                            await PopupNavigation.Instance.PopAllAsync();
                                            Controller.Notification("Exported to download folder", NotificationType.Success);
                                        }
                                        catch (Exception)
                                        {
                                            Controller.Notification("An error occured", NotificationType.Error);
                                        }
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        // On iOS the roster is copied to MyDocuments/inbox as
                                        // "roster" and the .hlr file is renamed to .zip before it
                                        // is attached to an email. An existing zip there is
                                        // deleted first, because File.Move throws if the target
                                        // already exists.
                                        roster.Duplicate(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/inbox", "roster");
                                        EmailMessage message = new EmailMessage();
                                        string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/inbox/roster.hlr");

                                        if (System.IO.File.Exists(file.Replace(".hlr", ".zip"))) System.IO.File.Delete(file.Replace(".hlr", ".zip"));
                                        System.IO.File.Move(file, file.Replace(".hlr", ".zip"));

                                        // Xamarin.Essentials only allows email attachments when
                                        // this experimental feature is turned on, so it has to be
                                        // enabled before the attachment is added.
                                        ExperimentalFeatures.Enable("EmailAttachments_Experimental");
                                        message.Attachments.Add(new EmailAttachment(file.Replace(".hlr", ".zip")));

                                        // The continuation runs when ComposeAsync finishes,
                                        // whatever the result of the compose.
                                        await Email.ComposeAsync(message).ContinueWith((t) =>
                                        {
                                            File.Delete(file);
                                        });
                                    }
                                    catch (Exception)
                                    {
                                        Controller.Notification("An error occured", NotificationType.Error);
                                    }
                                }
                            };
                            exportBtn[1].OnClick = async () =>
                            {
                                // Community sharing needs a connection and a logged-in user. Login
                                // is tried once, and the login state is checked again afterwards
                                // because the attempt may not succeed.
                                if (CrossConnectivity.Current.IsConnected)
                                {
                                    if (!Controller.UserConfig.LoggedIn)
                                    {
                                        await Controller.Login();
                                    }
                                    if (Controller.UserConfig.LoggedIn)
                                    {
                                        roster.Duplicate(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/inbox", "roster");
                                        // The sharing form gets a copy placed in the inbox folder.
                                        // The callback renames the local roster to the name chosen
                                        // in the form.
                                        LayoutFactory.RosterSharingForm("Roster", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "/inbox/roster.hlr"), roster.Name, (string newName) =>
                                        {
                                            roster.Rename(newName);
                                        });
                                    }
                                }
                                else
                                {
                                    Controller.Notification("No internet connection", NotificationType.Error);
                                }
                            };
                            // Closes only the "Share method" popup; the action menu stays open
                            // under it.
                            exportBtn[2].OnClick = () => { PopupNavigation.Instance.PopAsync(); };
                            PopupNavigation.Instance.PushAsync(new Alert(null, "Share method", "Community makes it available to everyone", exportBtn));
                        };
                    }
                    // Available for every roster in the Pro menu. The copy is named after the
                    // original with " - Copy" added and shows up once the list is rebuilt.
                    btns[btns.IndexOf(btns.First(x => x.Text == "DUPLICATE"))].OnClick = async () =>
                    {
                        Roster r = roster.Duplicate(roster.Name + " - Copy");
                        Controller.Rosters.Add(r);
                        Constructor();
                        await PopupNavigation.Instance.PopAsync();
                    };
                    btns[Options.Count - 1].OnClick = async () => await PopupNavigation.Instance.PopAsync();

                    await PopupNavigation.Instance.PushAsync(new Alert(null, "What would you like to do?", "", btns));
                }
                #endregion
            }
            else
            {
                Controller.Notification("An error occured. Reload the page", NotificationType.Error);
            }
        }

        /// <summary>
        /// Applies theme colours to the page background and the import button.
        /// </summary>
        public override void SetColors()
        {
            stk.BackgroundColor = Theme.ContentColor;
            btnImport.BackgroundColor = Theme.HLMRed;
        }

        /// <summary>
        /// The page title is also passed to the controller.
        /// </summary>
        public override void SetText()
        {
            Title = "Rosters";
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
    }
}
