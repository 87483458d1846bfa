using System;
using System.IO;
using Hockey_Legacy_2.Model;

namespace LANTALIO.Tests
{
    /// <summary>
    /// Reads the data files that 002 ships (002_LANTALIO/src/Assets) from the repo and keeps the
    /// league's working files in a fresh temporary folder, as the app's FileLoader does on a phone.
    /// </summary>
    public class AssetLoader : IFileLoader
    {
        public static readonly string Assets = System.IO.Path.GetFullPath(System.IO.Path.Combine(Here(), "../../../002_LANTALIO/src/Assets/"));
        static string Here([System.Runtime.CompilerServices.CallerFilePath] string file = "") => file;
        public string Home { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "hlmtest-" + Guid.NewGuid().ToString("N"));

        public AssetLoader()
        {
            Directory.CreateDirectory(Home + "/Roster");
            File.WriteAllText(Home + "/Roster/custompicks.txt", "");
            File.WriteAllText(Home + "/Roster/customplayers.txt", "");
        }

        /// <summary>Copies a shipped roster pack as CopyDefaultRoster unpacks it, and loads the league from it.</summary>
        public static AssetLoader LoadLeague(string roster = "Default")
        {
            var loader = new AssetLoader();
            string target = loader.Home + "/Rosters/" + roster;
            Directory.CreateDirectory(target);
            foreach (string f in Directory.GetFiles(Assets + "Rosters/" + roster))
                File.Copy(f, System.IO.Path.Combine(target, System.IO.Path.GetFileName(f)));
            League.FileLoad = loader;
            League.ActiveRoster = new HLMCore.Model.Roster(target);
            League.Load();
            return loader;
        }

        /// <summary>The default rules App() writes to config.chlm on a first start.</summary>
        public static Hockey_Legacy_2.Model.Config DefaultConfig(bool startInSeptember = true) => new Hockey_Legacy_2.Model.Config(1.1f, true, 0, true, true, false, false, false, true, 2, true,
            true, true, true, false, true, true, true, 2, false, false, true, false, 1f, true, true,
            3, true, false, 0, false, true, false, 10, "My Name", true, 0, false, false, false, true, 1f, true, true, 1, true, 1, false, startInSeptember);

        Stream F(string p) => File.OpenRead(Assets + p);
        public string LoadCustomPick() => Home + "/Roster/custompicks.txt";
        public string LoadCustomPlayer() => Home + "/Roster/customplayers.txt";
        public Stream LoadRookie() => null;
        public Stream LoadPlayers() => null;
        public Stream LoadRoster() => null;
        public Stream LoadTeams() => null;
        public Stream LoadJersey() => null;
        public Stream LoadPicks() => null;
        public Stream LoadOriginalPicks() => F("Pick.txt");
        public Stream LoadOriginalRookies() => F("Rookie.txt");
        public Stream LoadGames2019() => null;
        public Stream LoadGames2018() => null;
        public Stream LoadGames2017() => null;
        public Stream LoadGames31() => F("Calendar31.txt");
        public Stream LoadGames32() => F("Calendar32.txt");
        public Stream LoadCanadaName() => F("Rookie/CanadaNom.txt");
        public Stream LoadCanadaFirstname() => F("Rookie/CanadaPrenom.txt");
        public Stream LoadUsaName() => F("Rookie/AmeriqueNom.txt");
        public Stream LoadUsaFirstname() => F("Rookie/AmeriquePrenom.txt");
        public Stream LoadFinlandName() => F("Rookie/FinlandeNom.txt");
        public Stream LoadFinlandFirstname() => F("Rookie/FinlandePrenom.txt");
        public Stream LoadSwedenName() => F("Rookie/SuedeNom.txt");
        public Stream LoadSwedenFirstname() => F("Rookie/SuedePrenom.txt");
        public Stream LoadRussiaName() => F("Rookie/RussieNom.txt");
        public Stream LoadRussiaFirstname() => F("Rookie/RussiePrenom.txt");
        public Stream LoadCzechName() => F("Rookie/TchequeNom.txt");
        public Stream LoadCzechFirstname() => F("Rookie/TchequePrenom.txt");
        public Stream LoadStats() => null;
        public Stream LoadSwitzerlandFirstname() => F("Rookie/chefirstname.txt");
        public Stream LoadSwitzerlandLastname() => F("Rookie/chelastname.txt");
        public Stream LoadSlovakiaFirstname() => F("Rookie/TchequePrenom.txt");
        public Stream LoadSlovakiaLastname() => F("Rookie/TchequeNom.txt");
        public Stream LoadGermanyFirstname() => F("Rookie/deufirstname.txt");
        public Stream LoadGermanyLastname() => F("Rookie/deulastname.txt");
        public Stream LoadDenmarkFirstname() => F("Rookie/denfirstname.txt");
        public Stream LoadDenmarkLastname() => F("Rookie/denlastname.txt");
        public string Path() => Home;
        public string[] GetFiles(string f) => new string[0];
        public DateTime[] GetFilesLastModify(string p) => new DateTime[0];
        public void Delete(string p) { }
    }
}
