/*
 * Implements the shared IHLM service for Android and registers it with the Xamarin.Forms
 * dependency service. It combines platform tasks that act through the current activity with
 * Firestore reads and writes. The platform tasks are the image picker, store links, status bar
 * colour, storage permission, the font asset and game controller detection. The Firestore work
 * covers users, community rosters, namepacks and credits. Several setters only copy names into
 * CrashAttachment, and LogException attaches those values to errors sent to App Center Crashes.
 * Each Firestore method creates its own FirestoreDb for the same project.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Provider;
using Google.Cloud.Firestore;
using LANTALIO.Enumerable;
using Plugin.InAppBilling;
using SkiaSharp;
using System.IO;
using System.Threading.Tasks;
using Plugin.CurrentActivity;
using HLMCore.Model;
using Firebase.Analytics;
using Xamarin.Forms;
using LANTALIO.Control;
using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;
using LANTALIO.Renderer;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(LANTALIO.Droid.AndroidHLM))]
namespace LANTALIO.Droid
{
    public class AndroidHLM : IHLM
    {
        /// <summary>
        /// Opens a chooser for any image content. The id is the request code, so the chosen image
        /// is delivered to the activity's result callback under that code.
        /// </summary>
        public void LoadImage(int id)
        {
            Intent intent = new Intent();
            intent.SetType("image/*");
            intent.SetAction(Intent.ActionGetContent);
            CrossCurrentActivity.Current.Activity.StartActivityForResult(Intent.CreateChooser(intent, "Select Image"), id);
        }

        /// <summary>
        /// Copies the bundled jersey.ttf asset into memory so the typeface can still be built from
        /// it after the asset stream is closed. The position is reset to 0 because CopyTo leaves
        /// the memory stream at its end.
        /// </summary>
        public SKTypeface GetJerseyTypeFace()
        {
            SKTypeface skTypeFace;
            using (Stream stream = CrossCurrentActivity.Current.Activity.Assets.Open("jersey.ttf"))
            {
                MemoryStream memoryStream = new MemoryStream();
                stream.CopyTo(memoryStream);
                memoryStream.Flush();
                memoryStream.Position = 0;

                skTypeFace = SKTypeface.FromStream(memoryStream);
            }
            return skTypeFace;
        }

        /// <summary>
        /// Reports the dark theme on Android whatever the system setting is.
        /// </summary>
        public VisualTheme GetOperatingSystemTheme()
        {
            return VisualTheme.Dark;
        }

        public Task<VisualTheme> GetOperatingSystemThemeAsync()
        {
            return null;
        }

        /// <summary>
        /// The status bar colour is set only on API 21 or later and only when an activity is
        /// current; otherwise the call does nothing.
        /// </summary>
        public void SetStatusBarColor(Xamarin.Forms.Color c)
        {
            if ((int)global::Android.OS.Build.VERSION.SdkInt >= 21 && CrossCurrentActivity.Current.Activity != null)
            {
                CrossCurrentActivity.Current.Activity.Window.SetStatusBarColor(c.ToAndroid());
            }
        }

        /// <summary>
        /// Opens the store listing through the market scheme. If no installed app can handle that
        /// link, StartActivity throws and the user sees an error notification.
        /// </summary>
        public void RateUs()
        {
            try
            {
                Context context = new ContextWrapper(CrossCurrentActivity.Current.Activity);
                context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("market://details?id=com.hockeylegacymanager.a21")));
            }
            catch (Exception e)
            {
                Controller.Notification("Can't open the Google Play Store", NotificationType.Error);
            }
        }

        /// <summary>
        /// Works like RateUs but opens the listing for the package given in appId.
        /// </summary>
        public void OpenApp(string appId)
        {
            try
            {
                Context context = new ContextWrapper(CrossCurrentActivity.Current.Activity);
                context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("market://details?id=" + appId)));
            }
            catch (Exception e)
            {
                Controller.Notification("Can't open the Google Play Store", NotificationType.Error);
            }
        }

        /// <summary>
        /// This setter and the others that write to CrashAttachment store the user's last context,
        /// which LogException attaches to each reported error.
        /// </summary>
        public void SetActiveButton(string name)
        {
            CrashAttachment.ActiveButton = name;
        }

        public void SetActiveDate(string name)
        {
            CrashAttachment.ActiveDate = name;
        }

        public void GetFromDatabase(string collection)
        {
        }

        public void SetActiveTeam(string name)
        {
            CrashAttachment.ActiveTeam = name;
        }

        public void SetActivePage(string name)
        {
            CrashAttachment.ActivePage = name;
        }

        public void SetInformation(string name)
        {
            CrashAttachment.Information = name;
        }

        public void SetHistory(string name)
        {
        }

        public void SetTouchedButton(string name)
        {
            CrashAttachment.TouchedButton = name;
        }

        public void StoreIAP()
        {
        }

        /// <summary>
        /// Returns the free bytes on the data partition as available blocks times block size. For
        /// example, 1,000,000 blocks of 4096 bytes give 4,096,000,000 bytes. Both factors are long,
        /// so the product stays in range well past the int limit.
        /// </summary>
        public long GetStorageSpace()
        {
            Java.IO.File file = global::Android.OS.Environment.DataDirectory;
            StatFs stat = new StatFs(file.Path);
            long blockSize = stat.BlockSizeLong;
            long availableBlocks = stat.AvailableBlocksLong;
            return (long)availableBlocks * (long)blockSize;
        }

        /// <summary>
        /// Created and registered at most once; a non-null value means the input manager is already
        /// being watched.
        /// </summary>
        GameControllerListener gameControllerListener;

        /// <summary>
        /// Looks for a gamepad among the input devices and keeps watching them, so that a gamepad
        /// plugged in or out later turns controller input on or off.
        /// </summary>
        public void ObserveForGameController()
        {
            if (gameControllerListener == null)
            {
                gameControllerListener = new GameControllerListener(this);
                var inputManager = (global::Android.Hardware.Input.InputManager)CrossCurrentActivity.Current.Activity.GetSystemService(Context.InputService);
                inputManager.RegisterInputDeviceListener(gameControllerListener, null);
            }
            CheckForGameController();
        }

        /// <summary>
        /// A device counts as a controller if its source flags fully include the gamepad source or
        /// the joystick source. MainActivity's flag is updated whenever that activity is current.
        /// The shared Controller is told only when the state changes, so repeated device events
        /// don't send the same value again.
        /// </summary>
        internal void CheckForGameController()
        {
            bool connected = global::Android.Views.InputDevice.GetDeviceIds()
                .Select(id => global::Android.Views.InputDevice.GetDevice(id))
                .Any(d => d != null && ((d.Sources & global::Android.Views.InputSourceType.Gamepad) == global::Android.Views.InputSourceType.Gamepad
                    || (d.Sources & global::Android.Views.InputSourceType.Joystick) == global::Android.Views.InputSourceType.Joystick));

            if (CrossCurrentActivity.Current.Activity is MainActivity activity)
            {
                activity.ControllerActivated = connected;
            }

            if (connected != Controller.ControllerConnected)
            {
                Controller.SetControllerConnected(connected);
            }
        }

        /// <summary>
        /// Passes Android input-device callbacks on to CheckForGameController. Added, changed and
        /// removed events all trigger the same full rescan, because the device id is not used.
        /// </summary>
        class GameControllerListener : Java.Lang.Object, global::Android.Hardware.Input.InputManager.IInputDeviceListener
        {
            readonly AndroidHLM hlm;

            public GameControllerListener(AndroidHLM hlm)
            {
                this.hlm = hlm;
            }

            public void OnInputDeviceAdded(int deviceId) => hlm.CheckForGameController();

            public void OnInputDeviceChanged(int deviceId) => hlm.CheckForGameController();

            public void OnInputDeviceRemoved(int deviceId) => hlm.CheckForGameController();
        }

        /// <summary>
        /// Adds doc as a new document with a generated id and blocks the caller until the write
        /// finishes. A failed write is thrown from Wait as an AggregateException.
        /// </summary>
        public void FirestoreUpload(System.Object doc, string collection)
        {
            FirestoreDb db = FirestoreDb.Create("your-firebase-project-id");
            db.Collection(collection).AddAsync(doc).Wait();

        }

        /// <summary>
        /// Looks up the lowercased email first and queries by username, compared as given, only
        /// when no email match was found. At most two queries run, and the result is true if either
        /// finds a document.
        /// </summary>
        public async Task<bool> CheckIfUserExists(string email, string username)
        {
            bool exists = false;
            FirestoreDb db = FirestoreDb.Create("your-firebase-project-id");
            Query cityQuery = db.Collection("users").WhereEqualTo("email", email.ToLower());

            QuerySnapshot cityQuerySnapshot = await cityQuery.GetSnapshotAsync();

            if (cityQuerySnapshot.Documents.Count > 0)
            {
                exists = true;
            }

            if (!exists)
            {
                cityQuery = db.Collection("users").WhereEqualTo("username", username);

                cityQuerySnapshot = await cityQuery.GetSnapshotAsync();

                if (cityQuerySnapshot.Documents.Count > 0)
                {
                    exists = true;
                }
            }

            return exists;
        }

        /// <summary>
        /// Returns the username field of the first user document whose email equals the lowercased
        /// email, or an empty string when no document matches.
        /// </summary>
        public async Task<string> GetUsername(string email)
        {
            string username = "";
            FirestoreDb db = FirestoreDb.Create("your-firebase-project-id");
            Query cityQuery = db.Collection("users").WhereEqualTo("email", email.ToLower());

            QuerySnapshot cityQuerySnapshot = await cityQuery.GetSnapshotAsync();

            if (cityQuerySnapshot.Documents.Count > 0)
            {
                username = cityQuerySnapshot.Documents[0].GetValue<Object>("username").ToString();
            }

            return username;
        }

        public async Task UpdateDownloadCount(string collection, string documentId)
        {
            // The new count is the one from the fetched list of the collection plus one, so two
            // concurrent downloads can both write the same value.
            var rosters = collection == "namepack" ? await GetNamepacks() : await GetRosters(false);
            // rosters is the namepack list when collection is "namepack" and the published roster
            // list otherwise, and each list holds download as a string. For example, a stored "41"
            // becomes a count of 42.
            var count = 1 + Convert.ToInt32(rosters.FirstOrDefault(x => x["id"] == documentId)["download"]);

            try
            {
                Dictionary<string, object> city = new Dictionary<string, object>
                {
                    { "download", count },
                };
                FirestoreDb db = FirestoreDb.Create("your-firebase-project-id");
                // The write is waited on inside the try, so a failed update is swallowed by the
                // empty catch and the stored count stays unchanged.
                db.Collection(collection).Document(documentId).UpdateAsync(city).Wait();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Collects the name field of every patreon document. On any failure the list keeps
        /// whatever was added before it, which may be nothing.
        /// </summary>
        public async Task<List<string>> GetCredits()
        {
            List<string> credits = new List<string>();
            try
            {
                FirestoreDb database = FirestoreDb.Create("your-firebase-project-id");
                CollectionReference citiesRef = database.Collection("patreon");
                QuerySnapshot snapshot = await citiesRef.GetSnapshotAsync();

                foreach (DocumentSnapshot document in snapshot.Documents)
                {
                    credits.Add(document.GetValue<string>("name").ToString());
                }
            }
            catch (Exception ex) { }

            return credits;
        }

        /// <summary>
        /// pending selects the pendingroster collection instead of roster, and the two are mapped
        /// to different fields.
        /// </summary>
        public async Task<List<Dictionary<string, string>>> GetRosters(bool pending)
        {
            List<Dictionary<string, string>> items = new List<Dictionary<string, string>>();

            Google.Cloud.Firestore.QuerySnapshot snapshot = null;
            try
            {
                Google.Cloud.Firestore.FirestoreDb database = Google.Cloud.Firestore.FirestoreDb.Create("your-firebase-project-id");
                Google.Cloud.Firestore.CollectionReference citiesRef = database.Collection(pending ? "pendingroster" : "roster");
                snapshot = await citiesRef.GetSnapshotAsync();
            }
            catch (Exception ex) 
            {
                // If the first fetch throws, the same query is tried once more. A second failure
                // is not caught and reaches the caller.
                Google.Cloud.Firestore.FirestoreDb database = Google.Cloud.Firestore.FirestoreDb.Create("your-firebase-project-id");
                Google.Cloud.Firestore.CollectionReference citiesRef = database.Collection(pending ? "pendingroster" : "roster");
                snapshot = await citiesRef.GetSnapshotAsync();
            }

            try
            {
                // Pending rosters carry email, type and the stored id field under storageId.
                // Published ones carry url, download and size. Both use the Firestore document id
                // as id.
                if (pending)
                {
                    foreach (var document in snapshot.Documents)
                    {
                        Dictionary<string, string> city = new Dictionary<string, string>();
                        city.Add("author", document.GetValue<string>("author").ToString());
                        city.Add("name", document.GetValue<string>("name").ToString());
                        city.Add("description", document.GetValue<string>("description").ToString());
                        city.Add("email", document.GetValue<string>("email").ToString());
                        city.Add("storageId", document.GetValue<string>("id").ToString());
                        city.Add("type", document.GetValue<string>("type").ToString());
                        city.Add("date", document.GetValue<string>("date").ToString());
                        city.Add("id", document.Id);
                        items.Add(city);
                    }
                }
                else
                {
                    foreach (var document in snapshot.Documents)
                    {
                        Dictionary<string, string> city = new Dictionary<string, string>();
                        city.Add("author", document.GetValue<string>("author").ToString());
                        city.Add("url", document.GetValue<string>("url").ToString());
                        city.Add("name", document.GetValue<string>("name").ToString());
                        city.Add("description", document.GetValue<string>("description").ToString());
                        city.Add("download", document.GetValue<int>("download").ToString());
                        city.Add("size", document.GetValue<double>("size").ToString());
                        city.Add("date", document.GetValue<string>("date").ToString());
                        city.Add("id", document.Id);
                        items.Add(city);
                    }
                }
            }
            catch(Exception ex)
            {
                // A document that lacks a field or holds the wrong type ends the loop. Rosters
                // read before it are still returned, and the message with its stack trace is sent
                // through LogException.
                DependencyService.Get<IHLM>().LogException("COMMUNITY ROSTERS GetRosters: " + ex.Message + " STK: " + ex.StackTrace);
            }

            return items;
        }

        /// <summary>
        /// Reads the whole pendingroster collection and deletes only the first document whose id
        /// field, not its document id, equals id. If no document matches, nothing is deleted.
        /// </summary>
        public async Task DeletePendingRoster(string id)
        {
            Google.Cloud.Firestore.FirestoreDb database = Google.Cloud.Firestore.FirestoreDb.Create("your-firebase-project-id");
            Google.Cloud.Firestore.CollectionReference citiesRef = database.Collection("pendingroster");
            Google.Cloud.Firestore.QuerySnapshot snapshot = await citiesRef.GetSnapshotAsync();

            foreach (var document in snapshot.Documents.ToList())
            {
                if (document.GetValue<string>("id").ToString() == id)
                {
                    await document.Reference.DeleteAsync();
                    return;
                }
            }
        }

        /// <summary>
        /// Writes a new document directly into the published roster collection with download
        /// starting at 0. The date is stored as day/month/year without zero padding, so the fifth
        /// of March becomes 5/3 followed by the year.
        /// </summary>
        public async Task UploadPendingRoster(RosterItem roster)
        {
            Google.Cloud.Firestore.FirestoreDb db = Google.Cloud.Firestore.FirestoreDb.Create("your-firebase-project-id");
            Google.Cloud.Firestore.CollectionReference citiesRef = db.Collection("roster");
            Dictionary<string, Object> city = new Dictionary<string, Object>
            {
                { "author", roster.Author },
                { "description", roster.Description },
                { "download", 0 },
                { "name", roster.Name},
                { "size", roster.Size },
                { "date", System.DateTime.Now.Date.Day + "/" + System.DateTime.Now.Date.Month + "/" + System.DateTime.Now.Date.Year },
                { "url", roster.FilePath}
            };
            await citiesRef.AddAsync(city);
        }

        /// <summary>
        /// Maps the same fields as published rosters except date. GetRosters catches errors, but
        /// any read or conversion error here reaches the caller.
        /// </summary>
        public async Task<List<Dictionary<string, string>>> GetNamepacks()
        {
            List<Dictionary<string, string>> items = new List<Dictionary<string, string>>();
            Google.Cloud.Firestore.FirestoreDb database = Google.Cloud.Firestore.FirestoreDb.Create("your-firebase-project-id");
            Google.Cloud.Firestore.CollectionReference citiesRef = database.Collection("namepack");

            Google.Cloud.Firestore.QuerySnapshot snapshot = await citiesRef.GetSnapshotAsync();

            foreach (var document in snapshot.Documents)
            {
                Dictionary<string, string> city = new Dictionary<string, string>();
                city.Add("author", document.GetValue<string>("author").ToString());
                city.Add("url", document.GetValue<string>("url").ToString());
                city.Add("name", document.GetValue<string>("name").ToString());
                city.Add("description", document.GetValue<string>("description").ToString());
                city.Add("download", document.GetValue<int>("download").ToString());
                city.Add("size", document.GetValue<double>("size").ToString());
                city.Add("id", document.Id);
                items.Add(city);
            }

            return items;
        }

        public int GetBottomMargin()
        {
            return 0; //Android
        }

        /// <summary>
        /// From API 23 on, storage permission is checked at run time. If read permission is not
        /// granted, a request for read and write access starts with request code 1 and an empty
        /// string is returned, so callers must call again after the user answers.
        /// </summary>
        public string GetDownloadFolderPath()
        {
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                if (CrossCurrentActivity.Current.Activity.PackageManager.CheckPermission(global::Android.Manifest.Permission.ReadExternalStorage, CrossCurrentActivity.Current.Activity.PackageName) != Permission.Granted &&
                    CrossCurrentActivity.Current.Activity.PackageManager.CheckPermission(global::Android.Manifest.Permission.ReadExternalStorage, CrossCurrentActivity.Current.Activity.PackageName) != Permission.Granted)
                {
                    var permissions = new string[] { global::Android.Manifest.Permission.ReadExternalStorage, global::Android.Manifest.Permission.WriteExternalStorage };
                    CrossCurrentActivity.Current.Activity.RequestPermissions(permissions, 1);
                    return "";
                }

                return global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryDownloads).AbsolutePath;
            }
            else
            {
                return global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryDownloads).AbsolutePath;
            }
        }

        /// <summary>
        /// Wraps the message in a new exception that is never thrown and sends it to App Center
        /// Crashes, with the current CrashAttachment values as attachments.
        /// </summary>
        public void LogException(string message)
        {
            Crashes.TrackError(new Exception(message), null, CrashAttachment.GetAttachments());
        }

        public async Task UploadPurchase(string adCampaing, InAppBillingPurchase purchase, string metadata)
        {
        }

        /// <summary>
        /// Logs a Firebase Analytics event with no parameters; any exception is ignored.
        /// </summary>
        public void LogEvent(string eventId)
        {
            try
            {
                FirebaseAnalytics firebaseAnalytics = FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.Activity);
                firebaseAnalytics.LogEvent(eventId, null);
            }
            catch (Exception e)
            {
            }
        }
    }
}
