/*
 * Caches the community roster listing in communityrosters.hlr for 24 hours and refreshes it
 * through IHLM once it has expired. Load first fills League.NamePacks once per run, then reads the
 * cache file; a missing or unreadable file is deleted and treated as expired. When the cache has
 * expired and the device is online, Load fetches the rosters, saves them with a new expiry and
 * calls OnCompleted. If that fetch fails with nothing loaded, Load downloads a plain-text listing
 * and parses one RosterItem per line. Subscribe to OnCompleted before calling Load, because the
 * text fallback calls it only after its download completes, which is after Load's task has
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using HLMCore.Model;
using PCLStorage;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace LANTALIO.Control
{
    [System.Serializable]
    public class RosterStorage
    {
        /// <summary>
        /// Save and Load spell this name out as literal paths, so a rename must change all of them.
        /// </summary>
        public const string FILENAME = "communityrosters.hlr";
        public DateTime ExpirationDate { get; set; }
        public List<RosterItem> Rosters { get; set; }
        /// <summary>
        /// Kept out of serialization, so handlers are never written to the file; Load copies only
        /// the two data properties, so this instance keeps its subscribers.
        /// </summary>
        [field: NonSerialized]
        public Action OnCompleted;

        public RosterStorage()
        {
            this.Rosters = new List<RosterItem>();
        }

        public void Save()
        {
            // Each save stamps a fresh 24-hour expiry, so a cache loaded later is reused until a
            // day after the last save.
            this.ExpirationDate = DateTime.Now.AddHours(24);
            using (Stream stream = File.Open(FileSystem.Current.LocalStorage.Path + "/communityrosters.hlr", FileMode.OpenOrCreate))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bin = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bin.Serialize(stream, this);
            }
        }

        public async Task Load()
        {
            // The namepacks are listed once per start, whatever the age of the roster cache.
            if (!Controller.NamepackLoaded && CrossConnectivity.Current.IsConnected)
            {
                try
                {
                    var n1 = await DependencyService.Get<IHLM>().GetNamepacks();
                    // Size example: "1,5" becomes "1.5" and parses as 1.5 under the invariant
                    // culture, whatever the device locale.
                    Hockey_Legacy_2.Model.League.NamePacks = n1.Select(n => new RosterItem("namepack")
                    {
                        Author = n["author"],
                        URL = n["url"],
                        Name = n["name"],
                        Description = n["description"],
                        Downloads = Convert.ToInt32(n["download"]),
                        Size = float.Parse(n["size"].Replace(",", "."), CultureInfo.InvariantCulture.NumberFormat),
                        FirestoreId = n["id"]
                    }).ToList();
                    // The flag is set only after the whole list maps; a missing key or a
                    // non-numeric download count throws first, which leaves the flag false so the
                    // next Load tries again.
                    Controller.NamepackLoaded = true;
                }
                catch (Exception e0)
                {
                    DependencyService.Get<IHLM>().LogException("COMMUNITY NAMEPACKS: " + e0.Message + " STK: " + e0.StackTrace);
                }
            }
            try
            {
                using (Stream stream = File.Open(FileSystem.Current.LocalStorage.Path + "/communityrosters.hlr", FileMode.Open))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bin = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    RosterStorage prefs = (RosterStorage)bin.Deserialize(stream);
                    stream.Close();
                    stream.Dispose();
                    this.ExpirationDate = prefs.ExpirationDate;
                    this.Rosters = prefs.Rosters;
                }
            }
            catch (Exception e)
            {
                // Using the current time as the expiry makes the check below true, which forces a
                // refresh; deleting the file keeps the same unreadable data from failing on every
                // start.
                this.ExpirationDate = DateTime.Now;
                if (File.Exists(FileSystem.Current.LocalStorage.Path + "/communityrosters.hlr"))
                {
                    File.Delete(FileSystem.Current.LocalStorage.Path + "/communityrosters.hlr");
                }
            }

            // When the cache has expired but the device is offline, nothing is fetched and
            // OnCompleted is not called.
            if (DateTime.Now >= this.ExpirationDate)
            {
                if (CrossConnectivity.Current.IsConnected)
                {
                    try
                    {
                        Exception inside = null;
                        // The list is cleared before the fetch, so a failing GetRosters leaves it
                        // empty and leads to the text fallback below.
                        this.Rosters = new List<RosterItem>();
                        var r1 = await DependencyService.Get<IHLM>().GetRosters(false);
                        foreach (var r in r1)
                        {
                            // Each entry is parsed in its own try: a bad entry is skipped, the
                            // others still load, and only the last such error is kept for logging.
                            try
                            {
                                RosterItem item = new RosterItem("roster");
                                item.Author = r["author"].ToString();
                                item.URL = r["url"].ToString();
                                item.Name = r["name"].ToString();
                                item.Description = r["description"].ToString();
                                item.Downloads = Convert.ToInt32(r["download"].ToString());
                                item.Size = float.Parse(r["size"].ToString().Replace(",", "."), CultureInfo.InvariantCulture.NumberFormat);
                                item.Id = Hockey_Legacy_2.Model.League.Rosters.Count + 1;
                                // The date is read as day/month/year, so the parts "5", "3", "Y"
                                // give day 5 of month 3 in year Y.
                                string[] dat = r["date"].ToString().Split('/');
                                item.Date = new DateTime(Convert.ToInt32(dat[2]), Convert.ToInt32(dat[1]), Convert.ToInt32(dat[0]));
                                item.FirestoreId = r["id"].ToString();
                                this.Rosters.Add(item);
                            }
                            catch (Exception e1)
                            {
                                inside = e1;
                            }
                        }
                        try
                        {
                            // A failed save is only logged; OnCompleted still runs with the
                            // fetched list in memory.
                            this.Save();
                        }
                        catch (Exception e2)
                        {
                            DependencyService.Get<IHLM>().LogException("COMMUNITY ROSTERS SAVE: " + e2.Message + " STK: " + e2.StackTrace);
                        }
                        if(inside != null)
                        { DependencyService.Get<IHLM>().LogException("COMMUNITY ROSTERS INSIDE: " + inside.Message + " STK: " + inside.StackTrace); }
                        this.OnCompleted?.Invoke();
                    }
                    catch(Exception outside)
                    {
                        DependencyService.Get<IHLM>().LogException("COMMUNITY ROSTERS OUTSIDE: " + outside.Message + " STK: " + outside.StackTrace);
                        // The list is non-empty here only when a step after the fetch threw, such
                        // as an OnCompleted handler; the handlers then run once more and the
                        // fallback is skipped.
                        if (Rosters.Count > 0)
                        {
                            this.OnCompleted?.Invoke();
                            return;
                        }
                        try
                        {
                            // Any previous listing.txt in the documents folder is removed first,
                            // so an older copy is not parsed.
                            string fileName = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "listing.txt");

                            if (File.Exists(fileName))
                            {
                                File.Delete(fileName);
                            }

                            using (WebClient wc = new WebClient())
                            {
                                wc.DownloadFileAsync(new Uri(@"https://rosters.example/listing.txt"), fileName);
                                wc.DownloadFileCompleted += (s3, e3) =>
                                {
                                    // Any failure while reading or parsing is swallowed;
                                    // OnCompleted still runs with whatever lines were added.
                                    try
                                    {
                                        System.IO.StreamReader stream1 = new System.IO.StreamReader(fileName);
                                        int i = 0;
                                        while (!stream1.EndOfStream)
                                        {
                                            string line = stream1.ReadLine();
                                            RosterItem item = new RosterItem("roster");
                                            item.Load(line);
                                            this.Rosters.Add(item);
                                            i++;
                                        }
                                        stream1.Close();
                                        stream1.Dispose();
                                        try
                                        {
                                            this.Save();
                                        }
                                        catch (Exception e11)
                                        {
                                            DependencyService.Get<IHLM>().LogException("COMMUNITY ROSTERS SAVE: " + e11.Message + " STK: " + e11.StackTrace);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    this.OnCompleted?.Invoke();
                                };
                            }
                        }
                        catch (Exception ex)
                        {
                            // An error while setting up the download ends Load with a user
                            // notification and no OnCompleted call.
                            Controller.Notification("An error occured, try again later", Enumerable.NotificationType.Error);
                            return;
                        }
                    }
                }
            }
            else
            {
                this.OnCompleted?.Invoke();
            }
        }
    }
}
