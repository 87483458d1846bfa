/*
 * Holds the user's language, theme, device and account settings and turns them into one
 * semicolon-separated line and back. Stringify writes that line and Loadify parses it, rebuilding
 * the theme as light or dark with the small flag given to the first constructor. Login, Logout and
 * SetUpload each change fields, then write Controller.UserConfig's line to local storage through
 * SaveAppConfig.
 */
using System;
using System.Collections.Generic;
using LANTALIO.Control;
using LANTALIO.Enumerable;
using LANTALIO.Visual;
using PCLStorage;
using SkiaSharp;

namespace LANTALIO.Config
{
    public class UserConfig
    {
        public Lang Lang { get; set; }
        public Device Device { get; set; }
        public Theme Theme { get; set; }
        /// <summary>
        /// Set only by the bool constructor; the three-argument constructor leaves it false, so
        /// Loadify then builds full-size themes.
        /// </summary>
        private bool IsSmall { get; set; }
        public bool LoggedIn { get; set; }
        public string Email { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Day of year from 1 to 366, with no year kept; -1 when the loaded line has no value for
        /// it.
        /// </summary>
        public int LastUploadDay { get; set; }

        public UserConfig(bool isSmall)
        {
            this.IsSmall = isSmall;
        }

        public UserConfig(Lang lang, Device device, Theme theme)
        {
            this.Lang = lang;
            this.Device = device;
            this.Theme = theme;
        }

        /// <summary>
        /// Field order is Lang;dark flag;Email;Username;Password;LastUploadDay and must match
        /// Loadify. A Password containing ';' is joined again by Loadify; ';' in Email or Username
        /// still shifts later fields.
        /// </summary>
        public string Stringify()
        {
            List<string> values = new List<string>();
            values.Add(Lang.ToString());
            values.Add(Theme.IsDarkTheme ? "1" : "0");
            values.Add(Email);
            values.Add(Username);
            values.Add(Password);
            values.Add(LastUploadDay.ToString());
            string s = "";
            for (int i = 0; i < values.Count; i++)
            {
                s += ";" + values[i];
            }

            // Removes the ';' that the loop puts before every value, e.g. ";En;1;a@b;u;pw;12"
            // becomes "En;1;a@b;u;pw;12".
            s = s.Substring(1);
            return s;
        }

        public void Loadify(string input)
        {
            string[] splitting = input.Split(';');
            // Any first field other than "Fr", including "En" or an empty one, gives English.
            this.Lang = splitting[0] == "Fr" ? Lang.Fr : Lang.En;
            if (splitting[1] == "0")
            {
                this.Theme = new LightTheme(this.IsSmall);
            }
            else
            {
                this.Theme = new DarkTheme(this.IsSmall);
            }
            // Example: "En;0;a@b;u;p;q;12" splits into 7 parts, so Password joins parts 4 and 5
            // into "p;q" and LastUploadDay reads 12; a five-part line with no day keeps part 4
            // alone as the Password.
            if (splitting.Length > 2)
            {
                this.Email = splitting[2];
                this.Username = splitting[3];
                // A Password holding ';' spans several fields; LastUploadDay is always the last one.
                this.Password = string.Join(";", splitting, 4, Math.Max(1, splitting.Length - 5));
            }
            else
            {
                this.Email = "";
                this.Username = "";
                this.Password = "";
            }
            // At least six parts are needed for a day; shorter lines get -1, meaning no recorded
            // upload.
            if (splitting.Length > 5)
            {
                this.LastUploadDay = Convert.ToInt32(splitting[splitting.Length - 1]);
            }
            else
            {
                this.LastUploadDay = -1;
            }
        }

        public void Login(string email, string username, string password)
        {
            this.LoggedIn = true;
            this.Email = email;
            this.Username = username;
            this.Password = password;
            // Persists the shared Controller.UserConfig line in the app's local storage folder.
            Hockey_Legacy_2.Model.SaveUtil.SaveAppConfig(Controller.UserConfig.Stringify(), FileSystem.Current.LocalStorage.Path);
        }

        public void Logout()
        {
            this.LoggedIn = false;
            this.Email = "";
            this.Username = "";
            this.Password = "";
            Hockey_Legacy_2.Model.SaveUtil.SaveAppConfig(Controller.UserConfig.Stringify(), FileSystem.Current.LocalStorage.Path);
        }

        public void SetUpload()
        {
            this.LastUploadDay = DateTime.Now.DayOfYear;
            Hockey_Legacy_2.Model.SaveUtil.SaveAppConfig(Controller.UserConfig.Stringify(), FileSystem.Current.LocalStorage.Path);
        }
    }
}
