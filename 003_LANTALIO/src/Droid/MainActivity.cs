/*
 * Hosts the Xamarin.Forms app on Android and connects platform events to the shared Controller.
 * OnCreate initializes the plugins, Firebase and App Center, loads the app, and points
 * GOOGLE_APPLICATION_CREDENTIALS at a JSON file built once from GCF. Crash context lives in the
 * static CrashAttachment: an unhandled exception writes it to crash.txt, and ReadCrashAttachment
 * loads that file back and deletes it before App Center builds report attachments. Gamepad motion
 * and key events become Controller calls, and the LockedControls flag keeps async stick and pad
 * handling from overlapping. Back presses, picked images and purchase results are also routed to
 * the Controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FFImageLoading.Forms.Platform;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup;
using Xamarin.Forms;

namespace LANTALIO.Droid
{
    /// <summary>
    /// Declaring Orientation and ScreenSize as handled changes means rotating the device does not
    /// recreate the activity or run OnCreate again.
    /// </summary>
    [Activity(Label = "LANTALIO", MainLauncher = true, Icon = "@mipmap/icon", Theme = "@style/MainTheme", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        private CancellationTokenSource CancelToken { get; set; }
        /// <summary>
        /// True while a stick or pad event is being handled asynchronously; OnGenericMotionEvent
        /// and Pad ignore new input until it is cleared by a button press, a centred stick or the
        /// end of Pad.
        /// </summary>
        private bool LockedControls { get; set; }
        private const int _Request_Update = 4711;
        /// <summary>
        /// Gates all gamepad handling; while false, OnGenericMotionEvent returns false and
        /// OnKeyDown defers every key to the base class.
        /// </summary>
        internal bool ControllerActivated = false;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The tab bar and toolbar layouts are assigned before base.OnCreate so the Forms
            // activity uses them when it builds its chrome.
            global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(savedInstanceState);

            // Subscribed early so an exception anywhere later still writes the crash context to
            // crash.txt.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            Popup.Init(this, savedInstanceState);
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, savedInstanceState);
            // Forms and the plugins are initialized here because LoadApplication below needs Forms
            // to be ready.
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            CachedImageRenderer.Init(true);

            Firebase.FirebaseApp.InitializeApp(this);

            // Registered before AppCenter.Start so reports from an earlier session can carry
            // context; it loads crash.txt into CrashAttachment, ignores read errors and returns
            // the six stored values.
            Crashes.GetErrorAttachments = (ErrorReport report) =>
            {
                try
                {
                    ReadCrashAttachment();
                }
                catch(Exception oo)
                {

                }

                return CrashAttachment.GetAttachments();
            };

            try
            {
                // Analytics and Crashes start together; a failure is swallowed so the app still
                // loads without App Center.
                AppCenter.Start("APPCENTER_ANDROID_APP_SECRET", typeof(Analytics), typeof(Crashes));
            }
            catch(Exception p)
            {

            }
          
            LoadApplication(new LANTALIO.App());
            // The Controller is set up only after the App instance exists, and it is told that the
            // platform is Android.
            LANTALIO.Control.Controller.SetUp(LANTALIO.Enumerable.Platform.Android);

            // The file is written only when absent, so an existing file is never rewritten and
            // later changes to GCF values reach only installs without the file.
            if (!System.IO.File.Exists(LANTALIO.Control.Controller.GetPersonnalPath() + "/gcf.jpg"))
            {
                var gcf = Newtonsoft.Json.JsonConvert.SerializeObject(new GCF());
                // FileMode.Create creates or truncates the file and writes zero bytes; the
                // StreamWriter below, opened with append false, then fills it with the JSON line.
                var myFile = new System.IO.FileStream(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/gcf.jpg", System.IO.FileMode.Create);

                myFile.Write(new System.Byte[] { }, 0, 0);
                myFile.Close();

                using (System.IO.StreamWriter file = new System.IO.StreamWriter(LANTALIO.Control.Controller.GetPersonnalPath() + "/gcf.jpg", false))
                {
                    file.WriteLine(gcf);
                }
            }

            // From now on each report being sent runs Crashes_SendingErrorReport, which replaces
            // the attachment callback set above.
            Crashes.SendingErrorReport += Crashes_SendingErrorReport;

            // Google client libraries that read GOOGLE_APPLICATION_CREDENTIALS will load this JSON
            // file as their service account credentials.
            System.Environment.SetEnvironmentVariable("GOOGLE_APPLICATION_CREDENTIALS", LANTALIO.Control.Controller.GetPersonnalPath() + "/gcf.jpg");
        }

        /// <summary>
        /// Reloads crash.txt into CrashAttachment, then swaps in a callback that builds the same
        /// six text attachments inline and does not read crash.txt itself.
        /// </summary>
        private void Crashes_SendingErrorReport(object sender, SendingErrorReportEventArgs e)
        {
            try
            {
                ReadCrashAttachment();
            }
            catch(Exception oo)
            {

            }

            Crashes.GetErrorAttachments = (ErrorReport report) =>
            {
                return new[]
                {
                    ErrorAttachmentLog.AttachmentWithText("ActiveButton", CrashAttachment.ActiveButton),
                    ErrorAttachmentLog.AttachmentWithText("ActiveDate", CrashAttachment.ActiveDate),
                    ErrorAttachmentLog.AttachmentWithText("ActivePage", CrashAttachment.ActivePage),
                    ErrorAttachmentLog.AttachmentWithText("ActiveTeam", CrashAttachment.ActiveTeam),
                    ErrorAttachmentLog.AttachmentWithText("Information", CrashAttachment.Information),
                    ErrorAttachmentLog.AttachmentWithText("TouchedButton", CrashAttachment.TouchedButton),
                };
            };
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Runs for the right stick: Z and Rz go to ControllerLeftJoystick, doubled, with y
        /// negated, so Z 0.5 and Rz -0.4 give x 1.0 and y 0.8. After 15 ms it reads the axes of e
        /// again and repeats while either is outside the dead zone; otherwise it clears
        /// LockedControls.
        /// </summary>
        private async void ProcessJoystickInput(MotionEvent e)
        {
            var device = e.Device;

            float x = 2 * GetCenteredAxis(e, device, Axis.Z);
            float y = -2 *  GetCenteredAxis(e, device, Axis.Rz);

            LANTALIO.Control.Controller.ControllerLeftJoystick(x, y);

            // Being async void, the caller gets control back here, which is why
            // OnGenericMotionEvent can return true at once.
            await Task.Delay(15);

            x = -1 * GetCenteredAxis(e, device, Axis.Z);
            y = -1 * GetCenteredAxis(e, device, Axis.Rz);

            if (x != 0 || y != 0)
            {
                ProcessJoystickInput(e);
            }
            else
            {
                LockedControls = false;
            }
        }

        /// <summary>
        /// Returns the axis value only when it lies outside the flat dead zone of the device's
        /// motion range for the event source; it returns 0 when the device is null, the axis has no
        /// range, or the value is within the zone. With flat 0.1, 0.05 gives 0 and -0.3 gives -0.3.
        /// </summary>
        private static float GetCenteredAxis(MotionEvent e, InputDevice device, Axis axis)
        {
            if (device != null)
            {
                var range = device.GetMotionRange(axis, e.Source);
                if (range != null)
                {
                    var flat = range.Flat;
                    var value = e.GetAxisValue(axis);
                    if (Math.Abs(value) > flat)
                    {
                        return value;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Checks in a fixed order and handles at most one case: the right stick, then the left
        /// stick, then the D-pad hat. It returns true when a case consumed the event and false
        /// otherwise, including when the controller is off or locked.
        /// </summary>
        public override bool OnGenericMotionEvent(MotionEvent e)
        {
            if (ControllerActivated && !LockedControls)
            {
                var leftPlus = new List<float>();
                leftPlus.Add(e.GetAxisValue(Axis.HatX));
                leftPlus.Add(e.GetAxisValue(Axis.HatY));

                var rightPlus = new List<float>();
                rightPlus.Add(e.GetAxisValue(Axis.Rtrigger));
                rightPlus.Add(e.GetAxisValue(Axis.Ltrigger));

                // Both Z and Rz must be outside the dead zone, so a pure horizontal or vertical
                // push on this stick does not enter this branch.
                if (e.Source == InputSourceType.Joystick && GetCenteredAxis(e, e.Device, Axis.Z) != 0f && GetCenteredAxis(e, e.Device, Axis.Rz) != 0f)
                {
                    // The lock is taken before the async loop starts, so further motion events are
                    // ignored until the stick is centred again.
                    LockedControls = true;
                    ProcessJoystickInput(e);
                    return true;
                }

                if (e.Source == InputSourceType.Joystick && GetCenteredAxis(e, e.Device, Axis.X) != 0f && GetCenteredAxis(e, e.Device, Axis.Y) != 0f)
                {
                    // Rounding maps the stick to -1, 0 or 1, and Pad acts only on exact ±1. A
                    // deflection of 0.6 becomes 1 and 0.4 becomes 0; Math.Round rounds 0.5 to
                    // even, giving 0.
                    var x = (float)Math.Round(GetCenteredAxis(e, e.Device, Axis.X));
                    var y = (float)Math.Round(GetCenteredAxis(e, e.Device, Axis.Y));

                    Pad(x, y, e, true);
                    return true;
                }

                // The hat is tested by its sum, so a diagonal of HatX 1 and HatY -1 sums to 0 and
                // is ignored.
                if (e.Source == InputSourceType.Joystick && leftPlus.Sum() != 0f)
                {
                    Pad(leftPlus[0], leftPlus[1], e, false);
                    return true;
                }  
            }

            return false;
        }

        /// <summary>
        /// Each mapped gamepad button clears LockedControls, calls its Controller action and
        /// returns true. L1 and R1 call ControllerShoudler with true and false, and L2 and R2 call
        /// ControllerTrigger the same way. Any other key, or any key while the controller is off,
        /// goes to the base class.
        /// </summary>
        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (ControllerActivated)
            {
                if (keyCode == Keycode.ButtonA)
                {
                    LockedControls = false;
                    LANTALIO.Control.Controller.ControllerButtonA();
                }
                else if (keyCode == Keycode.ButtonB)
                {
                    LockedControls = false;
                    LANTALIO.Control.Controller.ControllerButtonB();
                }
                else if (keyCode == Keycode.ButtonX)
                {
                    LockedControls = false;
                    LANTALIO.Control.Controller.ControllerButtonX();
                }
                else if (keyCode == Keycode.ButtonY)
                {
                    LockedControls = false;
                    LANTALIO.Control.Controller.ControllerButtonY();
                }
                else if (keyCode == Keycode.ButtonR1)
                {
                    LockedControls = false;
                    LANTALIO.Control.Controller.ControllerShoudler(false);
                }
                else if (keyCode == Keycode.ButtonL1)
                {
                    LockedControls = false;
                    LANTALIO.Control.Controller.ControllerShoudler(true);
                }
                else if (keyCode == Keycode.ButtonR2)
                {
                    LockedControls = false;
                    LANTALIO.Control.Controller.ControllerTrigger(false);
                }
                else if (keyCode == Keycode.ButtonL2)
                {
                    LockedControls = false;
                    LANTALIO.Control.Controller.ControllerTrigger(true);
                }
                else
                {
                    return base.OnKeyDown(keyCode, e);
                }
            }
            else
            {
                return base.OnKeyDown(keyCode, e);
            }

            return true;
        }

        /// <summary>
        /// Takes the lock, then sends one direction to ControllerPad. y is tested first, so (1, 1)
        /// gives 3. The mapping is y 1 to 3, y -1 to 1, x -1 to 0 and x 1 to 2, and nothing is sent
        /// when no value is exactly ±1. With repeat, it waits 500 ms, reads the left stick again
        /// and recurses while it is not centred.
        /// </summary>
        private async void Pad(float x, float y, MotionEvent e, bool repeat)
        {
            if (ControllerActivated && !LockedControls)
            {
                LockedControls = true;

                if (y == 1)
                {
                    LANTALIO.Control.Controller.ControllerPad(3);
                }
                else if (y == -1)
                {
                    LANTALIO.Control.Controller.ControllerPad(1);
                }
                else if (x == -1)
                {
                    LANTALIO.Control.Controller.ControllerPad(0);
                }
                else if (x == 1)
                {
                    LANTALIO.Control.Controller.ControllerPad(2);
                }

                if (repeat)
                {
                    await Task.Delay(500);

                    x = (float)Math.Round(GetCenteredAxis(e, e.Device, Axis.X));
                    y = (float)Math.Round(GetCenteredAxis(e, e.Device, Axis.Y));

                    // Cleared before the recursive call because Pad returns at once when
                    // LockedControls is true.
                    LockedControls = false;

                    if (x != 0 || y != 0)
                    {
                        Pad(x, y, e, repeat);
                    }
                }

                LockedControls = false;
            }
        }

        /// <summary>
        /// Writes six key=value lines in a fixed order that ReadCrashAttachment depends on. Every
        /// exception is swallowed so this handler cannot throw while the process is already
        /// failing.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                var path = Control.Controller.GetPersonnalPath() + "/crash.txt";
                var final = "";

                final = final + "ActiveButton=" + CrashAttachment.ActiveButton + System.Environment.NewLine;
                final = final + "ActiveDate=" + CrashAttachment.ActiveDate + System.Environment.NewLine;
                final = final + "ActivePage=" + CrashAttachment.ActivePage + System.Environment.NewLine;
                final = final + "ActiveTeam=" + CrashAttachment.ActiveTeam + System.Environment.NewLine;
                final = final + "Information=" + CrashAttachment.Information + System.Environment.NewLine;
                final = final + "TouchedButton=" + CrashAttachment.TouchedButton;

                if (System.IO.File.Exists(path))
                {
                    // The old file is deleted first so the report holds only the context of this
                    // crash.
                    System.IO.File.Delete(path);
                }

                var myFile = new System.IO.FileStream(path, System.IO.FileMode.Create);
                myFile.Write(new System.Byte[] { }, 0, 0);
                myFile.Close();

                using (System.IO.StreamWriter file = new System.IO.StreamWriter(path, false))
                {
                    file.WriteLine(final);
                }
            }
            catch (Exception oo)
            {

            }
        }

        /// <summary>
        /// Reads crash.txt back in the order it was written, assigning the text between the first
        /// and second '=' on each line. "ActivePage=Draft" gives "Draft", and "A=b=c" gives only
        /// "b". A missing line makes ReadLine return null; the exception is caught and that
        /// property keeps its old value. The file is then deleted, so a later call finds nothing
        /// and leaves CrashAttachment unchanged.
        /// </summary>
        private void ReadCrashAttachment()
        {
            if (System.IO.File.Exists(LANTALIO.Control.Controller.GetPersonnalPath() + "/crash.txt"))
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(LANTALIO.Control.Controller.GetPersonnalPath() + "/crash.txt"))
                {
                    try
                    {
                        CrashAttachment.ActiveButton = sr.ReadLine().Split('=')[1];
                    }
                    catch(Exception e)
                    {

                    }

                    try
                    {
                        CrashAttachment.ActiveDate = sr.ReadLine().Split('=')[1];
                    }
                    catch (Exception e)
                    {

                    }

                    try
                    {
                        CrashAttachment.ActivePage = sr.ReadLine().Split('=')[1];
                    }
                    catch (Exception e)
                    {

                    }

                    try
                    {
                        CrashAttachment.ActiveTeam = sr.ReadLine().Split('=')[1];
                    }
                    catch (Exception e)
                    {

                    }

                    try
                    {
                        CrashAttachment.Information = sr.ReadLine().Split('=')[1];
                    }
                    catch (Exception e)
                    {

                    }

                    try
                    {
                        CrashAttachment.TouchedButton = sr.ReadLine().Split('=')[1];
                    }
                    catch (Exception e)
                    {

                    }
                }

                System.IO.File.Delete(LANTALIO.Control.Controller.GetPersonnalPath() + "/crash.txt");
            }
        }

        /// <summary>
        /// If notifications are stacked, back acts only when the current one may be dismissed, and
        /// then goes through the popup plugin with base.OnBackPressed as its action. With more than
        /// one page it pops normally. At a single non-main-menu page, Office does nothing, while
        /// Lottery, Draft and PlayByPlay call ExitAction. Any other page is replaced by a fresh
        /// Office. On the main menu the press is consumed and the app stays open.
        /// </summary>
        public override void OnBackPressed()
        {
            if (LANTALIO.Control.Controller.GetNotificationStackCount() > 0)
            {
                if (LANTALIO.Control.Controller.CanDismissCurrentNotification())
                {
                    LANTALIO.Control.Controller.ResetSwitchSection();
                    Popup.SendBackPressed(() => base.OnBackPressed());
                }
            }
            else
            {
                if (LANTALIO.Control.Controller.GetStackCount() > 1)
                {
                    LANTALIO.Control.Controller.ResetSwitchSection();
                    base.OnBackPressed();
                }
                else
                {
                    if (LANTALIO.Control.Controller.App.IsMainMenu == false && LANTALIO.Control.Controller.GetStackCount() == 1)
                    {
                        var page = LANTALIO.Control.Controller.GetCurrentPage();
                        LANTALIO.Control.Controller.ResetSwitchSection();

                        if (page.GetType() == typeof(LANTALIO.View.Office))
                        {
                            return;
                        }
                        else if (page.GetType() == typeof(LANTALIO.View.Lottery))
                        {
                            LANTALIO.Control.Controller.App.ExitAction();
                            return;
                        }
                        else if (page.GetType() == typeof(LANTALIO.View.Draft))
                        {
                            LANTALIO.Control.Controller.App.ExitAction();
                            return;
                        }
                        else if (page.GetType() == typeof(LANTALIO.View.PlayByPlay))
                        {
                            LANTALIO.Control.Controller.App.ExitAction();
                            return;
                        }

                        LANTALIO.Control.Controller.ForcePush(new LANTALIO.View.Office(null), true);
                    }
                }
            }
        }

        /// <summary>
        /// Every result first goes to the in-app billing plugin. Request 1000 stores a picked image
        /// as pending.png in the logos folder and request 2000 stores one in the faces folder.
        /// Request 1001 reports whether a purchase returned Ok.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            Plugin.InAppBilling.InAppBillingImplementation.HandleActivityResult(requestCode, resultCode, data);

            if (requestCode == 1000 && resultCode == Result.Ok && data != null)
            {
                Android.Net.Uri uri = data.Data;

                var inputStream = ContentResolver.OpenInputStream(uri);
                var originalImage = Android.Graphics.BitmapFactory.DecodeStream(inputStream);
                string filepath;
                byte[] bitmapdata;

                try
                {
                    // DecodeStream returns null for undecodable data, so GetResizedBitmap throws
                    // on bm.Width; the user sees a toast and nothing is saved.
                    originalImage = GetResizedBitmap(originalImage, 150, 150);
                }
                catch (Exception ss)
                {
                    Toast.MakeText(this, "Can't load image", ToastLength.Long).Show();
                    return;
                }

                using (var memoryStream = new System.IO.MemoryStream())
                {
                    inputStream.CopyTo(memoryStream);
                    // PNG is lossless, so the quality argument 0 does not reduce image quality.
                    originalImage.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 0, memoryStream);
                    bitmapdata = memoryStream.ToArray();
                }

                filepath = Hockey_Legacy_2.Model.League.ActiveRoster.GetLogos() + "pending.png";

                // OpenOrCreate does not truncate, so deleting first keeps bytes from a longer
                // earlier file from trailing the new image.
                if (System.IO.File.Exists(filepath))
                {
                    System.IO.File.Delete(filepath);
                }

                var myFile = new System.IO.FileStream(filepath, System.IO.FileMode.OpenOrCreate);
                myFile.Write(bitmapdata, 0, bitmapdata.Length);
                myFile.Close();

                // The Controller receives the path of the saved file, not the image data.
                Control.Controller.OnImagePickerResult(filepath);
            }
            else if (requestCode == 1001)
            {
                // Only the Ok flag is passed on; the intent data is not read for purchases.
                LANTALIO.Control.Controller.PurchaseResult(resultCode == Result.Ok);
            }
            else if (requestCode == 2000 && resultCode == Result.Ok && data != null)
            {
                Android.Net.Uri uri = data.Data;

                var inputStream = ContentResolver.OpenInputStream(uri);
                var originalImage = Android.Graphics.BitmapFactory.DecodeStream(inputStream);
                string filepath;
                byte[] bitmapdata;

                try
                {
                    originalImage = GetResizedBitmap(originalImage, 150, 150);
                }
                catch (Exception ss)
                {
                    Toast.MakeText(this, "Can't load image", ToastLength.Long).Show();
                    return;
                }

                using (var memoryStream = new System.IO.MemoryStream())
                {
                    inputStream.CopyTo(memoryStream);
                    originalImage.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 0, memoryStream);
                    bitmapdata = memoryStream.ToArray();
                }

                filepath = Hockey_Legacy_2.Model.League.ActiveRoster.GetFaces() + "pending.png";

                if (System.IO.File.Exists(filepath))
                {
                    System.IO.File.Delete(filepath);
                }

                var myFile = new System.IO.FileStream(filepath, System.IO.FileMode.OpenOrCreate);
                myFile.Write(bitmapdata, 0, bitmapdata.Length);
                myFile.Close();

                Control.Controller.OnImagePickerResult(filepath);

                using (var memoryStream = new System.IO.MemoryStream())
                {
                    inputStream.CopyTo(memoryStream);
                    bitmapdata = memoryStream.ToArray();
                }
            }
        }

        /// <summary>
        /// SetRectToRect with ScaleToFit.Center keeps the aspect ratio, so the result fits inside
        /// newWidth by newHeight without always filling it. For a 300×600 bitmap and 150×150, the
        /// scale is min(0.5, 0.25) = 0.25, giving 75×150. The input is recycled when a new bitmap
        /// is made, so callers must use only the returned one; a bitmap already of the target size
        /// is returned unchanged.
        /// </summary>
        public Android.Graphics.Bitmap GetResizedBitmap(Android.Graphics.Bitmap bm, int newWidth, int newHeight)
        {
            var width = bm.Width;
            var height = bm.Height;

            if (width != newWidth || height != newHeight)
            {
                float scaleWidth = ((float)newWidth) / width;
                float scaleHeight = ((float)newHeight) / height;

                Android.Graphics.Matrix matrix = new Android.Graphics.Matrix();
                matrix.SetRectToRect(new Android.Graphics.RectF(0, 0, width, height), new Android.Graphics.RectF(0, 0, newWidth, newHeight), Android.Graphics.Matrix.ScaleToFit.Center);

                var resizedBitmap = Android.Graphics.Bitmap.CreateBitmap(bm, 0, 0, width, height, matrix, false);

                bm.Recycle();
                return resizedBitmap;
            }

            return bm;
        }
    }

    /// <summary>
    /// Json.NET serializes these public fields under their own names, so the lowercase names are
    /// the keys of the written credentials JSON.
    /// </summary>
    class GCF
    {
        public string type = "service_account";
        public string project_id = "FIREBASE_PROJECT_ID";
        public string private_key_id = "SERVICE_ACCOUNT_PRIVATE_KEY_ID";
        public string private_key = "SERVICE_ACCOUNT_PRIVATE_KEY";
        public string client_email = "SERVICE_ACCOUNT_CLIENT_EMAIL";
        public string client_id = "SERVICE_ACCOUNT_CLIENT_ID";
        public string auth_uri = "https://accounts.google.com/o/oauth2/auth";
        public string token_uri = "https://oauth2.googleapis.com/token";
        public string auth_provider_x509_cert_url = "https://www.googleapis.com/oauth2/v1/certs";
        public string client_x509_cert_url = "SERVICE_ACCOUNT_CLIENT_CERT_URL";
    }

    /// <summary>
    /// Static crash context shared by three places: the crash-file writer, ReadCrashAttachment and
    /// the App Center attachment callbacks.
    /// </summary>
    public static class CrashAttachment
    {
        public static string ActiveButton { get; set; }
        public static string ActiveDate { get; set; }
        public static string ActiveTeam { get; set; }
        public static string ActivePage { get; set; }
        public static string TouchedButton { get; set; }
        public static string Information { get; set; }

        /// <summary>
        /// Builds one text attachment per property in a fixed order; a null property is passed to
        /// AttachmentWithText as it is.
        /// </summary>
        public static ErrorAttachmentLog[] GetAttachments()
        {
            return new[]
            {
                ErrorAttachmentLog.AttachmentWithText("ActiveButton", ActiveButton),
                ErrorAttachmentLog.AttachmentWithText("ActiveDate", ActiveDate),
                ErrorAttachmentLog.AttachmentWithText("ActivePage", ActivePage),
                ErrorAttachmentLog.AttachmentWithText("ActiveTeam", ActiveTeam),
                ErrorAttachmentLog.AttachmentWithText("Information", Information),
                ErrorAttachmentLog.AttachmentWithText("TouchedButton", TouchedButton),
            };
        }
    }
}
