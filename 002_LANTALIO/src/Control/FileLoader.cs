/*
 * Hands out the game's data files as streams or paths. Most methods open a resource embedded in
 * this assembly by its manifest name. The pick, rookie and player methods work under a Roster
 * folder in PCLStorage's local storage. The assembly is captured once in the constructor, and no
 * stream returned here is disposed by this class, so the caller must do it. The remaining methods
 * work on folders under the path from Controller.GetPersonnalPath: listing files (creating the
 * folder if needed), reading creation times while skipping .hlmbk files, and deleting a file
 * together with its companion ending in bk.
 */
using LANTALIO.Renderer;
using Hockey_Legacy_2.Model;
using Plugin.CrossPlatformTintedImage.Abstractions;
using PCLStorage;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace LANTALIO.Control
{
    public class FileLoader : IFileLoader
    {
        /// <summary>
        /// Assembly holding the embedded resources; set once in the constructor and used by every
        /// GetManifestResourceStream call below.
        /// </summary>
        private Assembly Assembly { get; set; }

        public FileLoader()
        {
            this.Assembly = typeof(FileLoader).GetTypeInfo().Assembly;
        }

        public Stream LoadCanadaFirstname()
        {
            // GetManifestResourceStream returns null when no resource has this exact manifest
            // name, so a name that does not match gives the caller null rather than an exception.
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.CanadaPrenom.txt");
        }

        public Stream LoadCanadaName()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.CanadaNom.txt");
        }

        public Stream LoadSwitzerlandFirstname()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.chefirstname.txt");
        }

        public Stream LoadSwitzerlandLastname()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.chelastname.txt");
        }
        /// <summary>
        /// This method and LoadSlovakiaLastname open the same resources as LoadCzechFirstname and
        /// LoadCzechName.
        /// </summary>
        public Stream LoadSlovakiaFirstname()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.TchequePrenom.txt");
        }

        public Stream LoadSlovakiaLastname()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.TchequeNom.txt");
        }

        public Stream LoadGermanyFirstname()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.deufirstname.txt");
        }

        public Stream LoadGermanyLastname()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.deulastname.txt");
        }

        public Stream LoadDenmarkFirstname()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.denfirstname.txt");
        }

        public Stream LoadDenmarkLastname()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.denlastname.txt");
        }

        /// <summary>
        /// Returns only the path and opens nothing, so the file need not exist yet; the path joins
        /// the local storage root and the file name with forward slashes.
        /// </summary>
        public string LoadCustomPick()
        {
            return FileSystem.Current.LocalStorage.Path + "/Roster/custompicks.txt";
        }

        public string LoadCustomPlayer()
        {
            return FileSystem.Current.LocalStorage.Path + "/Roster/customplayers.txt";
        }

        public Stream LoadCzechFirstname()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.TchequePrenom.txt");
        }

        public Stream LoadCzechName()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.TchequeNom.txt");
        }

        public Stream LoadFinlandFirstname()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.FinlandePrenom.txt");
        }

        public Stream LoadFinlandName()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.FinlandeNom.txt");
        }

        public Stream LoadGames2017()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Calendar2017.txt");
        }

        public Stream LoadGames2018()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Calendar2018.txt");
        }

        public Stream LoadGames2019()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Calendar2019.txt");
        }

        public Stream LoadGames31()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Calendar31.txt");
        }

        public Stream LoadGames32()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Calendar32.txt");
        }

        public Stream LoadOriginalPicks()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Pick.txt");
        }

        public Stream LoadOriginalRookies()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.txt");
        }

        public Stream LoadPicks()
        {
            // FileMode.Open throws FileNotFoundException if picks.txt is absent; the stream
            // returned must be disposed by the caller.
            return new FileStream(FileSystem.Current.LocalStorage.Path + "/Roster/picks.txt", FileMode.Open);
        }

        public Stream LoadPlayers()
        {
            // Lists every file in Roster and drops any whose path contains picks.txt (which also
            // drops custompicks.txt), rookie.txt, namepack.txt or customplayers.txt. It sorts the
            // rest descending as strings and opens the first, so with roster10.txt and roster2.txt
            // it opens roster2.txt. First throws InvalidOperationException when no file is left.
            return new FileStream(Directory.GetFiles(FileSystem.Current.LocalStorage.Path + "/Roster")
                .ToList()
                .Where(x => !x.Contains("picks.txt") && !x.Contains("rookie.txt") && !x.Contains("namepack.txt") && !x.Contains("customplayers.txt"))
                .OrderByDescending(x => x)
                .First(), FileMode.Open);
        }

        public Stream LoadRookie()
        {
            return new FileStream(FileSystem.Current.LocalStorage.Path + "/Roster/rookie.txt", FileMode.Open);
        }

        public Stream LoadRoster()
        {
            // The resource name is built from League.RosterVersion, so a version value V opens
            // LANTALIO.Assets.V.txt, and a value with no matching resource yields null.
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets." + League.RosterVersion + ".txt");
        }

        public Stream LoadRussiaFirstname()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.RussiePrenom.txt");
        }

        public Stream LoadRussiaName()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.RussieNom.txt");
        }

        public Stream LoadStats()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Stats.txt");
        }

        public Stream LoadSwedenFirstname()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.SuedePrenom.txt");
        }

        public Stream LoadSwedenName()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.SuedeNom.txt");
        }

        public Stream LoadTeams()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Teams.txt");
        }

        public Stream LoadJersey()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Jersey.txt");
        }

        public Stream LoadUsaFirstname()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.AmeriquePrenom.txt");
        }

        public Stream LoadUsaName()
        {
            return this.Assembly.GetManifestResourceStream("LANTALIO.Assets.Rookie.AmeriqueNom.txt");
        }

        public string Path()
        {
            // Root used by GetFiles and GetFilesLastModify; folder arguments are appended to it
            // directly with no separator added, so they must carry their own.
            return Controller.GetPersonnalPath();
        }

        public string[] GetFiles(string folder)
        {

            // Creating the folder first means a folder that does not exist yet gives an empty
            // array instead of DirectoryNotFoundException.
            if(!Directory.Exists(Path() + folder))
            {
                Directory.CreateDirectory(Path() + folder);
            }

            return Directory.GetFiles(Path() + folder);

        }

        public DateTime[] GetFilesLastModify(string path)
        {
            // Unlike GetFiles this does not create the folder, so a missing folder throws
            // DirectoryNotFoundException.
            string[] file = Directory.GetFiles(Path() + path);

            List<string> noBK = new List<string>();
            for(int i = 0; i < file.Length; i++)
            {
                // Any path containing .hlmbk is skipped, so result[i] belongs to the i-th
                // remaining file in Directory.GetFiles order.
                if (!file[i].Contains(".hlmbk"))
                    noBK.Add(file[i]);
            }

            DateTime[] result = new DateTime[noBK.Count];
            for(int i = 0; i < noBK.Count; i++)
            {
                FileInfo fi = new FileInfo(noBK[i]);
                // The value stored is the creation time, not the last write time.
                result[i] = fi.CreationTime;
            }

            return result;
        }

        public void Delete(string path)
        {
            System.IO.File.Delete(path);
            // The companion is the same path with bk appended, e.g. save.hlm and save.hlmbk, the
            // kind GetFilesLastModify skips; File.Delete on the main path does not throw if that
            // file is already gone.
            if(System.IO.File.Exists(path + "bk"))
            {
                System.IO.File.Delete(path + "bk");
            }
        }
    }
}
