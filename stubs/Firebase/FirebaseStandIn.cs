// Part of the stand-ins for Firebase.Storage and Firebase.Auth (not served here): where this
// machine keeps the "cloud": a folder under the user's local application data, or Root if set.
using System;
using System.IO;

namespace Firebase
{
    public static class FirebaseStandIn
    {
        static string root;

        /// <summary>The folder that holds the stored files (storage/) and the accounts (auth/).</summary>
        public static string Root
        {
            get => root ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "firebase-standin");
            set => root = value;
        }
    }
}
