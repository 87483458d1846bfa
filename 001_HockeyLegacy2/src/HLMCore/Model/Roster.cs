/*
 * Manages one roster kept as a folder on disk. The constructor reads the key=value config file and
 * checks which base files, custom files and image folders exist, storing the answers in the Has*
 * flags. Get* methods only build paths from RootPath and RosterFiles entries. Save* and Delete*
 * methods edit semicolon-separated text files under the Custom subfolder by reading every line,
 * changing the list in memory and rewriting the whole file. The Has* flags decide whether a Save*
 * first creates an empty custom file, so the methods that create or remove a whole custom file
 * keep them in step with the disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace HLMCore.Model
{
    public class Roster
    {
        /// <summary>
        /// Display name read from the "name" key of the config file; it falls back to "Unkown" when
        /// the config cannot be read.
        /// </summary>
        public string Name { get; set; }
        public string RootPath { get; set; }
        /// <summary>
        /// Mirrors the "active" config key; only the value text "true" in any letter case makes it
        /// true. SetActive changes it and writes it back to the config file.
        /// </summary>
        public bool Active { get; set; } = false;
        /// <summary>
        /// The four flags below describe base content; the constructor sets them once, and later
        /// methods change them only when they add or remove that content themselves.
        /// </summary>
        public bool HasLogo { get; set; } = false;
        public bool HasFace { get; set; } = false;
        public bool HasJersey { get; set; } = false;
        public bool HasStats { get; set; } = false;

        /// <summary>
        /// Each HasCustom* flag records whether a file for that data set exists under RootPath +
        /// "/Custom/". The Save* methods read these flags to decide whether the file must be
        /// created first.
        /// </summary>
        public bool HasCustomTeams { get; set; } = false;
        public bool HasCustomPlayers { get; set; } = false;
        public bool HasCustomRookies { get; set; } = false;
        public bool HasCustomPicks { get; set; } = false;
        public bool HasCustomJerseys { get; set; } = false;
        public bool HasCustomLeagues { get; set; } = false;
        public bool HasCustomCoaches { get; set; } = false;
        public bool HasCustomRetired { get; set; } = false;

        /// <summary>
        /// Mirrors the "editable" config key, parsed the same way as Active; Duplicate(string) sets
        /// it to true on the copy.
        /// </summary>
        public bool Editable { get; set; }

        /// <summary>
        /// Order matters: ReadProperties runs first so a missing config is rewritten with defaults
        /// before anything else happens. The CheckFor* calls only read the disk, except
        /// CheckForFace and CheckForLogo, which also create their image folders when they are
        /// missing.
        /// </summary>
        public Roster(string rootPath)
        {
            RootPath = rootPath;
            ReadProperties();

            CheckForFace();
            CheckForJerseys();
            CheckForLogo();
            CheckForStats();

            CheckForCustomJerseys();
            CheckForCustomPicks();
            CheckForCustomPlayers();
            CheckForCustomTeams();
            CheckForCustomLeagues();
            CheckForCustomCoaches();
            CheckForCustomRetired();
        }

        /// <summary>
        /// Each line is split on '=', so "name=A=B" yields Name "A", because only the part before
        /// the second '=' is used. Keys are case-sensitive and unknown keys are ignored. If any
        /// exception is thrown, such as a missing file or a known key with no '=' (line[1] then
        /// goes out of range), every setting falls back to its default and the config file is
        /// rewritten.
        /// </summary>
        private void ReadProperties()
        {
            try 
            { 
            string propertiesPath = RootPath + RosterFiles.Config.ToPath();
            List<string[]> config = new List<string[]>();

            using (StreamReader sr = new StreamReader(propertiesPath))
            {
                while (!sr.EndOfStream)
                {
                    config.Add(sr.ReadLine().Split('='));
                }
            }

            config.RemoveAll(x => x.Length == 0);

            foreach (string[] line in config)
            {
                switch (line[0])
                {
                    case "name":
                        Name = line[1];
                        break;
                    case "editable":
                        Editable = line[1].ToLower() == "true" ? true : false;
                        break;
                    case "active":
                        Active = line[1].ToLower() == "true" ? true : false;
                        break;
                }
            }
            }
            catch (Exception)
            {
                // Defaults written back by WriteConfig so that the next load finds a readable
                // config.
                Name = "Unkown";
                Editable = false;
                Active = false;
                WriteConfig(Name, Editable, Active);
            }
        }

        /// <summary>
        /// The roster counts as usable only when players, teams, leagues, picks and config files
        /// are all present. Stats, jerseys, faces and any custom files are not required.
        /// </summary>
        public bool IsValid()
        {
            bool hasPlayers, hasTeams, hasLeagues, hasPicks, hasConfig;

            hasPlayers = File.Exists(RootPath + RosterFiles.Players.ToPath());
            hasTeams = File.Exists(RootPath + RosterFiles.Teams.ToPath());
            hasLeagues = File.Exists(RootPath + RosterFiles.Leagues.ToPath());
            hasPicks = File.Exists(RootPath + RosterFiles.Picks.ToPath());
            hasConfig = File.Exists(RootPath + RosterFiles.Config.ToPath());

            return hasPlayers && hasTeams && hasPicks && hasLeagues && hasConfig;
        }

        /// <summary>
        /// Creates the logo folder if it is missing, so the later GetFiles call cannot fail on an
        /// absent directory.
        /// </summary>
        private void CheckForLogo()
        {
            if (!Directory.Exists(RootPath + RosterFiles.Logos.ToPath()))
            {
                Directory.CreateDirectory(RootPath + RosterFiles.Logos.ToPath());
            }

            List<string> contents = Directory.GetFiles(RootPath + RosterFiles.Logos.ToPath()).ToList();

            // The match is a case-insensitive substring test on the full path, so any file whose
            // path contains ".png" anywhere counts.
            HasLogo = contents.Any(x => x.ToLower().Contains(".png"));
        }

        /// <summary>
        /// Works the same way as CheckForLogo, but on the faces folder; it is public, so callers
        /// can refresh HasFace after adding images.
        /// </summary>
        public void CheckForFace()
        {
            if (!Directory.Exists(RootPath + RosterFiles.Faces.ToPath()))
            {
                Directory.CreateDirectory(RootPath + RosterFiles.Faces.ToPath());
            }

            List<string> contents = Directory.GetFiles(RootPath + RosterFiles.Faces.ToPath()).ToList();

            HasFace = contents.Any(x => x.ToLower().Contains(".png"));
        }

        private void CheckForJerseys()
        {
            HasJersey = File.Exists(RootPath + RosterFiles.Jerseys.ToPath());
        }

        /// <summary>
        /// Public so callers can refresh HasStats after the stats file is written or removed
        /// elsewhere.
        /// </summary>
        public void CheckForStats()
        {
            HasStats = File.Exists(RootPath + RosterFiles.Stats.ToPath());
        }

        /// <summary>
        /// Each CheckForCustom* method tests for a file under RootPath + "/Custom/" followed by the
        /// same RosterFiles path the base file uses.
        /// </summary>
        private void CheckForCustomPicks()
        {
            HasCustomPicks = File.Exists(RootPath + "/Custom/" + RosterFiles.Picks.ToPath());
        }

        private void CheckForCustomPlayers()
        {
            HasCustomPlayers = File.Exists(RootPath + "/Custom/" + RosterFiles.Players.ToPath());
        }

        private void CheckForCustomTeams()
        {
            HasCustomTeams = File.Exists(RootPath + "/Custom/" + RosterFiles.Teams.ToPath());
        }

        private void CheckForCustomLeagues()
        {
            HasCustomLeagues = File.Exists(RootPath + "/Custom/" + RosterFiles.Leagues.ToPath());
        }

        private void CheckForCustomCoaches()
        {
            HasCustomCoaches = File.Exists(RootPath + "/Custom/" + RosterFiles.Coaches.ToPath());
        }

        private void CheckForCustomRetired()
        {
            HasCustomRetired = File.Exists(RootPath + "/Custom/" + RosterFiles.Retired.ToPath());
        }

        private void CheckForCustomJerseys()
        {
            HasCustomJerseys = File.Exists(RootPath + "/Custom/" + RosterFiles.Jerseys.ToPath());
        }

        /// <summary>
        /// The Get* methods below only build path strings; none of them checks that the file
        /// exists.
        /// </summary>
        public string GetPlayers()
        {
            return RootPath + RosterFiles.Players.ToPath();
        }

		public string GetRookies()
		{
			return RootPath + RosterFiles.Rookies.ToPath();
		}

        public string GetCustomPlayers()
        {
            return RootPath + "/Custom/" + RosterFiles.Players.ToPath();
        }

        public string GetStats()
        {
            return RootPath + RosterFiles.Stats.ToPath();
        }

        public string GetTeams()
        {
            return RootPath + RosterFiles.Teams.ToPath();
        }

        public string GetLeagues()
        {
            return RootPath + RosterFiles.Leagues.ToPath();
        }

        public string GetCustomTeams()
        {
            return RootPath + "/Custom/" + RosterFiles.Teams.ToPath();
        }

        public string GetCustomLeagues()
        {
            return RootPath + "/Custom/" + RosterFiles.Leagues.ToPath();
        }

        public string GetCustomCoaches()
        {
            return RootPath + "/Custom/" + RosterFiles.Coaches.ToPath();
        }

        public string GetJerseys()
        {
            return RootPath + RosterFiles.Jerseys.ToPath();
        }

        public string GetCustomJerseys()
        {
            return RootPath + "/Custom/" + RosterFiles.Jerseys.ToPath();
        }

        public string GetPicks()
        {
            return RootPath + RosterFiles.Picks.ToPath();
        }

        public string GetCustomPicks()
        {
            return RootPath + "/Custom/" + RosterFiles.Picks.ToPath();
        }

        public string GetCustomRetired()
        {
            return RootPath + "/Custom/" + RosterFiles.Retired.ToPath();
        }

        /// <summary>
        /// With relativePath true, the result omits RootPath. For example, id 42 gives the faces
        /// path followed by "42.png", without the roster folder in front.
        /// </summary>
        public string GetFace(int id, bool relativePath)
        {
            if (relativePath)
                return RosterFiles.Faces.ToPath() +  id.ToString() + ".png";
            else                
                return RootPath + RosterFiles.Faces.ToPath() +  id.ToString() + ".png";
        }

        /// <summary>
        /// The string overload lets callers pass prefixed ids: DeleteCoaches passes "c12" to reach
        /// the "c12.png" file.
        /// </summary>
        public string GetFace(string id)
        {
            return RootPath + RosterFiles.Faces.ToPath() + id + ".png";
        }

        public string GetFaces()
        {
            return RootPath + RosterFiles.Faces.ToPath();   
        }

        public string GetLogo(int id)
        {
            return RootPath + RosterFiles.Logos.ToPath() + id.ToString() + ".png";
        }

        /// <summary>
        /// Used with "maj" and "min" for the two league logos; DeleteTeams and MergeTeam skip these
        /// two names when clearing or copying team logos.
        /// </summary>
        public string GetLogo(string name)
        {
            return RootPath + RosterFiles.Logos.ToPath() + name + ".png";
        }

        public string GetLogos()
        {
            return RootPath + RosterFiles.Logos.ToPath();
        }        

        /// <summary>
        /// Replaces namepack.txt in the roster root with the text from League.GenerateNamePack. Any
        /// old file is deleted, an empty file is created, and the StreamWriter then overwrites it
        /// with the text plus a line break.
        /// </summary>
        public void SaveNamepack()
        {
			string namePack = Hockey_Legacy_2.Model.League.GenerateNamePack();
			if(File.Exists(Path.Combine(RootPath, "namepack.txt")))
			{
				File.Delete(Path.Combine(RootPath, "namepack.txt"));
			}
            using (FileStream fs = new FileStream(Path.Combine(RootPath, "namepack.txt"), FileMode.Create))
            {
                fs.Write(new byte[0], 0, 0);
            }

            using (StreamWriter sw = new StreamWriter(Path.Combine(RootPath, "namepack.txt"), false))
            {
                sw.WriteLine(namePack);
            }
        }
        /// <summary>
        /// The league id is field 0 of the semicolon-separated line. The path is built from the
        /// RosterFiles member's ToString text plus ".txt", for example "/Custom/Leagues.txt".
        /// </summary>
        public void SaveLeague(string player)
        {
            string path = RootPath + "/Custom/" + RosterFiles.Leagues.ToString() + ".txt";

            // When the flag is false, FileMode.Create truncates any file already at this path, so
            // the flag must reflect the disk or existing custom leagues are emptied.
            if (!HasCustomLeagues)
            {
                Directory.CreateDirectory(RootPath + "/Custom/");
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    fs.Write(new byte[0], 0, 0);
                }

                HasCustomLeagues = true;
            }

            string id = player.Split(';')[0];
            Save(path, player, id, 0);
        }

        /// <summary>
        /// Removes only the first line whose field 0 equals the id. The file must exist, because
        /// Delete opens it without checking.
        /// </summary>
        public void DeleteLeague(int id)
        {
            string path = RootPath + "/Custom/" + RosterFiles.Leagues.ToString() + ".txt";
            Delete(path, id.ToString(), 0);
        }


        /// <summary>
        /// Coach lines are keyed on field 0; GenerateCoachesFile makes sure the file exists before
        /// Save reads it.
        /// </summary>
        public void SaveCoaches(string player)
        {
            string path = RootPath + "/Custom/" + RosterFiles.Coaches.ToString() + ".txt";            
            
            GenerateCoachesFile();

            string id = player.Split(';')[0];
            Save(path, player, id, 0);
        }

        /// <summary>
        /// Creates the Custom folder and an empty coaches file only when HasCustomCoaches is false;
        /// like the other Save* paths, it truncates an existing file if the flag is stale.
        /// </summary>
        private void GenerateCoachesFile()
        {
            if (!HasCustomCoaches)
            {
                string path = RootPath + "/Custom/" + RosterFiles.Coaches.ToString() + ".txt";            

                Directory.CreateDirectory(RootPath + "/Custom/");
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    fs.Write(new byte[0], 0, 0);
                }

                HasCustomCoaches = true;
            }
        }

        /// <summary>
        /// Coach face images are named with a "c" prefix, so coach 12 removes "c12.png" from the
        /// faces folder before the coach line is dropped.
        /// </summary>
        public void DeleteCoaches(int id)
        {
            string path = RootPath + "/Custom/" + RosterFiles.Coaches.ToString() + ".txt";
            if (File.Exists(GetFace("c" + id)))
            {
                File.Delete(GetFace("c" + id));
            }            
            Delete(path, id.ToString(), 0);
        }

        /// <summary>
        /// The parameterless Delete* methods below remove a whole custom file if present and clear
        /// its flag; a missing file is not an error.
        /// </summary>
        public void DeleteCoaches()
        {
            string path = RootPath + "/Custom/" + RosterFiles.Coaches.ToString() + ".txt";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            HasCustomCoaches = false;
        }

        public void DeleteCustomPlayers()
        {
            string path = RootPath + "/Custom/" + RosterFiles.Players.ToString() + ".txt";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            HasCustomPlayers = false;
        }

        public void DeleteDraftPicks()
        {
            string path = RootPath + "/Custom/" + RosterFiles.Picks.ToString() + ".txt";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            HasCustomPicks = false;
        }

        /// <summary>
        /// Also removes the two league logos "maj" and "min", which MergeLeague copies together
        /// with the league file.
        /// </summary>
        public void DeleteLeague()
        {
            string path = RootPath + "/Custom/" + RosterFiles.Leagues.ToString() + ".txt";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            if (File.Exists(GetLogo("maj")))
            {
                File.Delete(GetLogo("maj"));
            }
            if (File.Exists(GetLogo("min")))
            {
                File.Delete(GetLogo("min"));
            }
            HasCustomLeagues = false;
        }

        /// <summary>
        /// Besides the custom teams file, this deletes every file in the logos folder except the
        /// league logos, whose names contain "maj.png" or "min.png".
        /// </summary>
        public void DeleteTeams()
        {
            string path = RootPath + "/Custom/" + RosterFiles.Teams.ToString() + ".txt";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            if (Directory.Exists(GetLogos()))
            { 
                foreach (string file in Directory.GetFiles(GetLogos()).ToList())
                {
                    if (!file.ToLower().Contains("maj.png") && !file.ToLower().Contains("min.png"))
                    {
                        File.Delete(file);
                    }
                }
            }
            HasCustomTeams = false;
        }

        public void DeleteCustomJerseys()
        {
            string path = RootPath + "/Custom/" + RosterFiles.Jerseys.ToString() + ".txt";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            HasCustomJerseys = false;
        }

        public void DeleteRetired()
        {
            string path = RootPath + "/Custom/" + RosterFiles.Retired.ToString() + ".txt";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            HasCustomRetired = false;
        }

        /// <summary>
        /// Retired entries use a two-field key: field 0 is the team id and field 1 is the number,
        /// matching DeleteRetired(teamId, number). The composite Save overload replaces lines that
        /// match both fields.
        /// </summary>
        public void SaveRetired(string content)
        {
            string path = RootPath + "/Custom/" + RosterFiles.Retired.ToString() + ".txt";

            if (!HasCustomRetired)
            {
                Directory.CreateDirectory(RootPath + "/Custom/");
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    fs.Write(new byte[0], 0, 0);
                }

                HasCustomRetired = true;
            }
            // The content is split twice here; a line with fewer than two fields throws an index
            // exception before anything is written.
            string[] id = { content.Split(';')[0], content.Split(';')[1] };
            Save(path, content, id, new int[] { 0, 1});
        }

        /// <summary>
        /// Removes every retired entry of the team, not only the first one. It does nothing when
        /// HasCustomRetired is false.
        /// </summary>
        public void DeleteRetired(int teamId)
        {
            string path = RootPath + "/Custom/" + RosterFiles.Retired.ToString() + ".txt";

            if (HasCustomRetired)
            {
                DeleteAll(path, teamId.ToString(), 0);
            }
        }

        /// <summary>
        /// Removes all lines whose first two fields equal the team id and number. It is skipped
        /// when the flag says no custom file exists.
        /// </summary>
        public void DeleteRetired(int teamId, int number)
        {
            string path = RootPath + "/Custom/" + RosterFiles.Retired.ToString() + ".txt";

            if (HasCustomRetired)
            {
                Delete(path, new [] {teamId.ToString(), number.ToString()}, new int[] { 0, 1});
            }
        }
        
        /// <summary>
        /// Player lines are keyed on field 1, not field 0, so the id passed to Save is the second
        /// value of the line.
        /// </summary>
        public void SavePlayer(string player)
        {
            string path = RootPath + "/Custom/" + RosterFiles.Players.ToString() + ".txt";

            if (!HasCustomPlayers)
            {
                Directory.CreateDirectory(RootPath + "/Custom/");
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    fs.Write(new byte[0], 0, 0);
                }

                HasCustomPlayers = true;
            }

            string id = player.Split(';')[1];
            Save(path, player, id, 1);
        }

        /// <summary>
        /// Deletes the player's face image (for example "42.png" for id 42) and then the first
        /// custom player line whose field 1 is the id.
        /// </summary>
        public void DeletePlayer(int id)
        {
            string path = RootPath + "/Custom/" + RosterFiles.Players.ToString() + ".txt";
            if (File.Exists(GetFace(id, false)))
            {
                File.Delete(GetFace(id, false));
            }

            Delete(path, id.ToString(), 1);
        }

        /// <summary>
        /// Draft pick lines are keyed on field 4, so the content must have at least five fields or
        /// Split(';')[4] throws.
        /// </summary>
        public void SavePick(string content)
        {
            string path = RootPath + "/Custom/" + RosterFiles.Picks.ToString() + ".txt";

            if (!HasCustomPicks)
            {
                Directory.CreateDirectory(RootPath + "/Custom/");
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    fs.Write(new byte[0], 0, 0);
                }

                HasCustomPicks = true;
            }

            string id = content.Split(';')[4];
            Save(path, content, id, 4);
        }

        public void DeletePick(int id)
        {
            string path = RootPath + "/Custom/" + RosterFiles.Picks.ToString() + ".txt";
            Delete(path, id.ToString(), 4);
        }

        /// <summary>
        /// Team lines are keyed on field 1, the same position player lines use.
        /// </summary>
        public void SaveTeam(string player)
        {
            string path = RootPath + "/Custom/" + RosterFiles.Teams.ToString() + ".txt";

            if (!HasCustomTeams)
            {
                Directory.CreateDirectory(RootPath + "/Custom/");
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    fs.Write(new byte[0], 0, 0);
                }

                HasCustomTeams = true;
            }

            string id = player.Split(';')[1];
            Save(path, player, id, 1);
        }

        /// <summary>
        /// Cascades through team data before the team line goes. It removes the team logo, then the
        /// first jersey line keyed on the team id in field 0, then every retired entry for the
        /// team. The team line itself is matched on field 1.
        /// </summary>
        public void DeleteTeam(int id)
        {
                if (File.Exists(GetLogo(id)))
                {
                    File.Delete(GetLogo(id));
                }
                if (File.Exists(GetCustomJerseys()))
                {
                    DeleteJersey(id);
                }
                if (File.Exists(GetCustomRetired()))
                {
                    DeleteRetired(id);
                }
            string path = RootPath + "/Custom/" + RosterFiles.Teams.ToString() + ".txt";
            Delete(path, id.ToString(), 1);
        }

        public void SaveJersey(string player)
        {
            string path = RootPath + "/Custom/" + RosterFiles.Jerseys.ToString() + ".txt";

            if (!HasCustomJerseys)
            {
                Directory.CreateDirectory(RootPath + "/Custom/");
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    fs.Write(new byte[0], 0, 0);
                }

                HasCustomJerseys = true;
            }

            string id = player.Split(';')[0];
            Save(path, player, id, 0);
        }

        public void DeleteJersey(int id)
        {
            string path = RootPath + "/Custom/" + RosterFiles.Jerseys.ToString() + ".txt";
            Delete(path, id.ToString(), 0);
        }

        /// <summary>
        /// Upserts one line keyed on a single field. Blank lines are dropped first. No match
        /// appends the content, and one match replaces it in place. Several matches are all removed
        /// and the content is appended at the end. Example: lines "5;a", "7;b", "5;c" saved with
        /// "5;z" on index 0 become "7;b", "5;z". A non-blank line with too few fields throws before
        /// the file is rewritten.
        /// </summary>
        private void Save(string path, string content, string id, int idIndex)
        {
            List<string> data = new List<string>();
            using (StreamReader sr = new StreamReader(path))
            {
                while (!sr.EndOfStream)
                {
                    data.Add(sr.ReadLine());
                }
            }
            data.RemoveAll(x => x == string.Empty);

            List<string> search = data.Where(x => x.Split(';')[idIndex] == id).ToList();

            int count = search.Count();
            if (count == 0)
            {
                data.Add(content);
            }
            else if (count == 1)
            {
                // IndexOf finds the first line equal to the match, which is the matched line
                // because blank lines were already removed and only one line matched.
                data[data.IndexOf(search[0])] = content;
            }
            else
            {
                foreach (string s in search)
                {
                    data.Remove(s);
                }
                data.Add(content);
            }

            // Opening with append false overwrites the file with the whole edited list.
            using (StreamWriter sw = new StreamWriter(path, false))
            {
                foreach (string line in data)
                {
                    sw.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Composite-key upsert. A line matches when every listed field equals the matching id
        /// entry. Every matching line is replaced with the content, and the content is appended
        /// only when nothing matched. Iterating over a ToList snapshot lets the loop assign into
        /// data without invalidating the enumerator.
        /// </summary>
        private void Save(string path, string content, string[] id, int[] idIndex)
        {
            List<string> data = new List<string>();
            using (StreamReader sr = new StreamReader(path))
            {
                while (!sr.EndOfStream)
                {
                    data.Add(sr.ReadLine());
                }
            }
            data.RemoveAll(x => x == string.Empty);

            int pos = -1;

            if (data.Count > 0)
            {
                bool found = false;
                foreach (string line in data.ToList())
                {
                    bool shouldAdd = true;
                    string[] values = line.Split(';');
                    for (int i = 0; i < idIndex.Length && shouldAdd; ++i)
                    {
                        // The loop condition stops comparing once one field differs, so later key
                        // fields are not read for lines already rejected.
                        shouldAdd &= values[idIndex[i]] == id[i];
                    }
                    if (shouldAdd)
                    {
                        found = true;
                        pos = data.IndexOf(line);
                        if (pos >= 0)
                        {
                            data[pos] = content;
                        }
                    }
                }
                if (!found)
                {
                    data.Add(content);
                }
            }
            else
            {
                data.Add(content);
            }

            using (StreamWriter sw = new StreamWriter(path, false))
            {
                foreach (string line in data)
                {
                    sw.WriteLine(line);
                }
            }
        }


        /// <summary>
        /// Removes only the first line whose field idIndex equals id; later duplicates remain.
        /// Unlike Save, blank lines are kept. Any line is rewritten even when nothing matched. The
        /// file must already exist, since the StreamReader opens it directly.
        /// </summary>
        private void Delete(string path, string id, int idIndex)
        {
            List<string> data = new List<string>();
            using (StreamReader sr = new StreamReader(path))
            {
                while (!sr.EndOfStream)
                {
                    data.Add(sr.ReadLine());
                }
            }

            int pos = -1;

            foreach (string line in data)
            {
                if (line.Split(';')[idIndex] == id)
                {
                    pos = data.IndexOf(line);
                    break;
                }
            }

            if (pos >= 0)
            {
                data.RemoveAt(pos);
            }

            using (StreamWriter sw = new StreamWriter(path))
            {
                foreach (string line in data)
                {
                    sw.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Removes every line matching all key fields. pos tracks the current index in the live
        /// list and is not advanced after a removal, because the next line shifts into that slot.
        /// Example: [A match, B, C match] gives remove at 0, then [B, C] with B kept so pos becomes
        /// 1, then remove C at 1, leaving [B].
        /// </summary>
        private void Delete(string path, string[] id, int[] idIndex)
        {
            List<string> data = new List<string>();
            using (StreamReader sr = new StreamReader(path))
            {
                while (!sr.EndOfStream)
                {
                    data.Add(sr.ReadLine());
                }
            }

            int pos = 0;

            foreach (string line in data.ToList())
            {
                string[] values = line.Split(';');
                bool shouldRemove = true;
                for (int i = 0; i < idIndex.Length && shouldRemove; ++i)
                {
                    shouldRemove &= values[idIndex[i]] == id[i];
                }
                if(shouldRemove)
                {
                    data.RemoveAt(pos);
                }
                else
                {
				    ++pos;
                }
            }

            using (StreamWriter sw = new StreamWriter(path))
            {
                foreach (string line in data)
                {
                    sw.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Removes every line whose field idIndex equals id in one RemoveAll pass. A blank line has
        /// only field 0, so a nonzero idIndex throws on it.
        /// </summary>
        private void DeleteAll(string path, string id, int idIndex)
        {
            List<string> data = new List<string>();
            using (StreamReader sr = new StreamReader(path))
            {
                while (!sr.EndOfStream)
                {
                    data.Add(sr.ReadLine());
                }
            }

            data.RemoveAll(x => x.Split(';')[idIndex] == id);

            using (StreamWriter sw = new StreamWriter(path))
            {
                foreach (string line in data)
                {
                    sw.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Deletes six custom files and clears their flags; the custom retired file and
        /// HasCustomRetired are left as they are.
        /// </summary>
        public void DeleteCustoms()
        {
            if (File.Exists(RootPath + "/Custom/" + RosterFiles.Players.ToString() + ".txt"))
                File.Delete(RootPath + "/Custom/" + RosterFiles.Players.ToString() + ".txt");

            if (File.Exists(RootPath + "/Custom/" + RosterFiles.Picks.ToString() + ".txt"))
                File.Delete(RootPath + "/Custom/" + RosterFiles.Picks.ToString() + ".txt");

            if (File.Exists(RootPath + "/Custom/" + RosterFiles.Teams.ToString() + ".txt"))
                File.Delete(RootPath + "/Custom/" + RosterFiles.Teams.ToString() + ".txt");

            if (File.Exists(RootPath + "/Custom/" + RosterFiles.Jerseys.ToString() + ".txt"))
                File.Delete(RootPath + "/Custom/" + RosterFiles.Jerseys.ToString() + ".txt");

            if (File.Exists(RootPath + "/Custom/" + RosterFiles.Leagues.ToString() + ".txt"))
                File.Delete(RootPath + "/Custom/" + RosterFiles.Leagues.ToString() + ".txt");

            if (File.Exists(RootPath + "/Custom/" + RosterFiles.Coaches.ToString() + ".txt"))
                File.Delete(RootPath + "/Custom/" + RosterFiles.Coaches.ToString() + ".txt");

            HasCustomPlayers = false;
            HasCustomPicks = false;
            HasCustomTeams = false;
            HasCustomJerseys = false;
            HasCustomCoaches = false;
            HasCustomLeagues = false;
        }

        /// <summary>
        /// The Merge* methods replace this roster's data with a copy of the other roster's. The
        /// local file is deleted first because File.Copy without overwrite throws when the target
        /// exists. Any exception returns false, and by then the local file may already be gone.
        /// </summary>
        public bool MergeCoaches(Roster mergeFrom)
        {
            try
            {
                DeleteCoaches();
                if (!Directory.Exists(Path.Combine(RootPath, "Custom")))
                {
                    Directory.CreateDirectory(Path.Combine(RootPath, "Custom"));
                }
                // Copying happens only when the source flag is set; otherwise this roster ends up
                // with no custom coaches.
                if (mergeFrom.HasCustomCoaches)
                {
                    File.Copy(mergeFrom.GetCustomCoaches(), GetCustomCoaches());
                    HasCustomCoaches = true;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool MergeCustomPlayers(Roster mergeFrom)
        {
            try
            {
                DeleteCustomPlayers();
                if (!Directory.Exists(Path.Combine(RootPath, "Custom")))
                {
                    Directory.CreateDirectory(Path.Combine(RootPath, "Custom"));
                }
                if (mergeFrom.HasCustomPlayers)
                {
                    File.Copy(mergeFrom.GetCustomPlayers(), GetCustomPlayers());
                    HasCustomPlayers = true;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool MergeCustomDraftPicks(Roster mergeFrom)
        {
            try
            {
                DeleteDraftPicks();
                if (!Directory.Exists(Path.Combine(RootPath, "Custom")))
                {
                    Directory.CreateDirectory(Path.Combine(RootPath, "Custom"));
                }
                if (mergeFrom.HasCustomPicks)
                {
                    File.Copy(mergeFrom.GetCustomPicks(), GetCustomPicks());
                    HasCustomPicks = true;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the league file plus the "maj" and "min" logos; DeleteLeague has already removed
        /// the old logos, so the copies cannot collide.
        /// </summary>
        public bool MergeLeague(Roster mergeFrom)
        {
            try
            {
                DeleteLeague();
                if (!Directory.Exists(Path.Combine(RootPath, "Custom")))
                {
                    Directory.CreateDirectory(Path.Combine(RootPath, "Custom"));
                }
                if (mergeFrom.HasCustomLeagues)
                {
                    File.Copy(mergeFrom.GetCustomLeagues(), GetCustomLeagues());

                    HasCustomLeagues = true;

                    if (File.Exists(mergeFrom.GetLogo("maj")))
                    {
                        File.Copy(mergeFrom.GetLogo("maj"), GetLogo("maj"));
                    }
                    if (File.Exists(mergeFrom.GetLogo("min")))
                    {
                        File.Copy(mergeFrom.GetLogo("min"), GetLogo("min"));
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The namepack has no flag: the local namepack.txt is deleted, and it is replaced only if
        /// the source roster has one.
        /// </summary>
        public bool MergeNamepack(Roster mergeFrom)
        {
            try
            {
                if (File.Exists(Path.Combine(RootPath, "namepack.txt")))
                {
                    File.Delete(Path.Combine(RootPath, "namepack.txt"));
                }
                if (File.Exists(Path.Combine(mergeFrom.RootPath, "namepack.txt")))
                {
                    File.Copy(Path.Combine(mergeFrom.RootPath, "namepack.txt"), Path.Combine(RootPath, "namepack.txt"));
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Works on the root file named "Stats.txt" directly and updates HasStats after each step.
        /// </summary>
        public bool MergeStats(Roster mergeFrom)
        {
            try
            {
                if (File.Exists(Path.Combine(RootPath, "Stats.txt")))
                {
                    File.Delete(Path.Combine(RootPath, "Stats.txt"));
                    HasStats = false;
                }
                if (File.Exists(Path.Combine(mergeFrom.RootPath, "Stats.txt")))
                {
                    File.Copy(Path.Combine(mergeFrom.RootPath, "Stats.txt"), Path.Combine(RootPath, "Stats.txt"));
                    HasStats = true;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Teams, jerseys and retired numbers are cleared and copied together because DeleteTeam
        /// links them by team id. Team logos follow, excluding the league logos, which DeleteTeams
        /// kept and MergeLeague manages.
        /// </summary>
        public bool MergeTeam(Roster mergeFrom)
        {
            try
            {

                DeleteTeams();
                DeleteCustomJerseys();
                DeleteRetired();

                if (!Directory.Exists(Path.Combine(RootPath, "Custom")))
                {
                    Directory.CreateDirectory(Path.Combine(RootPath, "Custom"));
                }
                if (mergeFrom.HasCustomTeams)
                {
                    File.Copy(mergeFrom.GetCustomTeams(), GetCustomTeams());
                    HasCustomTeams = true;
                }

                if (mergeFrom.HasCustomRetired)
                {
                    File.Copy(mergeFrom.GetCustomRetired(), GetCustomRetired());
                    HasCustomRetired = true;
                }

                if (mergeFrom.HasCustomJerseys)
                {
                    File.Copy(mergeFrom.GetCustomJerseys(), GetCustomJerseys());
                    HasCustomJerseys = true;
                }

                if (mergeFrom.HasLogo)
                {
                    if (!Directory.Exists(GetLogos()))
                    {
                        Directory.CreateDirectory(GetLogos());
                    }
                    foreach (string file in Directory.GetFiles(mergeFrom.GetLogos()).ToList())
                    {
                        if (!file.ToLower().Contains(("maj.png")) && !file.ToLower().Contains("min.png"))
                        {
                            // Target paths come from replacing the source RootPath text with this
                            // RootPath, so the logo keeps its file name and relative folder.
                            string newPath = file.Replace(mergeFrom.RootPath, RootPath);
                            File.Copy(file, newPath);
                        }
                    }

                    HasLogo = true;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Empties this roster's faces folder, or creates it, and then copies every file from the
        /// source faces folder with the same RootPath substitution.
        /// </summary>
        public bool MergeFacepack(Roster mergeFrom)
        {
            try
            {
                if (Directory.Exists(GetFaces()))
                {
                    foreach (var file in Directory.GetFiles(GetFaces()).ToList())
                    {
                        File.Delete(file);
                    }
                }
                else
                {
                    Directory.CreateDirectory(GetFaces());
                }
                HasFace = false;

                if (mergeFrom.HasFace)
                {
                    foreach (string file in Directory.GetFiles(mergeFrom.GetFaces()).ToList())
                    {
                        string newPath = file.Replace(mergeFrom.RootPath, RootPath);
                        File.Copy(file, newPath);
                    }

                    HasFace = true;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the whole roster into a new sibling folder and returns a Roster for it. The copy
        /// is renamed, marked editable and inactive, and its config is rewritten.
        /// </summary>
        public Roster Duplicate(string name)
        {
            // Drops the last '/'-separated segment of RootPath to get the parent folder. For
            // example, "Data/Rosters/abc" becomes "Data/Rosters/".
            string[] split = RootPath.Split('/');
            string nwPath = "";
            int count = 0;
            foreach (string test in split)
            {
                ++count;
                if (count != split.Length)
                {
                    nwPath += test + "/";
                }
            }

            // The new folder name is "roster" followed by the current day, month, year, hour,
            // minute and second, joined with underscores. Two copies made within the same second
            // get the same name.
            nwPath = nwPath + "roster" + DateTime.Now.Day + "_" + DateTime.Now.Month + "_" + DateTime.Now.Year + "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" + DateTime.Now.Second;

            // Subfolders are recreated first so that every File.Copy below has an existing target
            // directory.
            foreach (string dirPath in Directory.GetDirectories(RootPath, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(dirPath.Replace(RootPath, nwPath));

            foreach (string newPath in Directory.GetFiles(RootPath, "*.*", SearchOption.AllDirectories))
                File.Copy(newPath, newPath.Replace(RootPath, nwPath));

            // The constructor reads the copied config, holding the source's name and flags, before
            // the three settings are overwritten and saved.
            Roster r = new Roster(nwPath);

            r.Name = name;
            r.Editable = true;
            r.Active = false;
            r.WriteConfig(r.Name, r.Editable, false);

            return r;
        }

        /// <summary>
        /// Packs the roster folder into a zip archive named name + ".hlr" in path. Slashes are
        /// removed from name so it cannot point into a subfolder, and an existing archive of that
        /// name is deleted because CreateFromDirectory fails on an existing file.
        /// </summary>
        public void Duplicate(string path, string name)
        {
            name = name.Replace("/", "");
            if (File.Exists(path + "/" + name + ".hlr"))
            {
                File.Delete(path + "/" + name + ".hlr");
            }
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            System.IO.Compression.ZipFile.CreateFromDirectory(RootPath, path + "/" + name + ".hlr");
        }

        /// <summary>
        /// Writes the three keys in the order name, editable, active, in the same key=value form
        /// ReadProperties parses. A name containing '=' is cut at that character on the next read.
        /// </summary>
        private void WriteConfig(string name, bool editable, bool active)
        {
            List<string> conf = new List<string>() { "name=" + name, "editable=" + (editable ? "true" : "false"), "active=" + (active ? "true" : "false") };

            string output = RootPath + RosterFiles.Config.ToPath();
            if (File.Exists(output))
            {
                File.Delete(output);
            }

            using (StreamWriter sw = new StreamWriter(output))
            {
                foreach (string line in conf)
                {
                    sw.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Rename and SetActive update the property and persist all three settings immediately.
        /// </summary>
        public void Rename(string name)
        {
            Name = name;
            WriteConfig(Name, Editable, Active);
        }

        public void SetActive(bool active)
        {
            Active = active;
            WriteConfig(Name, Editable, Active);
        }

        /// <summary>
        /// Recursively removes the whole roster folder; this object still holds RootPath
        /// afterwards.
        /// </summary>
        public void Delete()
        {
            Directory.Delete(RootPath, true);
        }

        /// <summary>
        /// Converts bytes to decimal megabytes. For example, 2,500,000 bytes gives 2.5.
        /// </summary>
        public float GetSize()
        {
            return GetSize(new DirectoryInfo(RootPath)) / 1000000;
        }

        /// <summary>
        /// Sums file lengths recursively as a float, so very large totals lose exact byte
        /// precision.
        /// </summary>
        private float GetSize(DirectoryInfo d)
        { 
            float Size = 0;
            // Add file sizes.
            FileInfo[] fis = d.GetFiles();
            foreach (FileInfo fi in fis) 
            {           
                Size += fi.Length;    
            }
            // Add subdirectory sizes.
            DirectoryInfo[] dis = d.GetDirectories();
            foreach (DirectoryInfo di in dis)
            {
                Size += GetSize(di);   
            }
            return(Size);  
        }

        /// <summary>
        /// Updates the two fields after the id in one player line. The base Players.txt is keyed on
        /// field 0; with isEdited, the custom file is keyed on field 1, shifting the updated fields
        /// by one. Example with idVal 0: line "7;A;B;x" and player "7;C;D" become "7;C;D;x".
        /// </summary>
        public void SaveName(string player, bool isEdited)
        {
            string path = RootPath + "/Players.txt";
            int idVal = 0;

            if (isEdited)
            {
                path = RootPath + "/Custom/Players.txt";
                idVal = 1;
            }

            string[] sp = player.Split(';');
            List<string> data = new List<string>();
            using (StreamReader sr = new StreamReader(path))
            {
                while (!sr.EndOfStream)
                {
                    data.Add(sr.ReadLine());
                }
            }
            data.RemoveAll(x => x == string.Empty);

            int pos = -1;

            // Only the first line with a matching id is updated; if none matches, the file is
            // rewritten unchanged apart from the dropped blank lines.
            foreach (string line in data)
            {
                if (line.Split(';')[idVal] == sp[0])
                {
                    pos = data.IndexOf(line);
                    break;
                }
            }

            if (pos >= 0)
            {
                string[] spL = data[pos].Split(';');
                spL[idVal + 1] = sp[1];
                spL[idVal + 2] = sp[2];

                // Rejoins the fields with ';' by prefixing each value and then stripping the
                // leading separator.
                string newLine = "";

                foreach (string val in spL)
                {
                    newLine += ";" + val;
                }

                data[pos] = newLine.Substring(1, newLine.Length - 1);
            }

            using (StreamWriter sw = new StreamWriter(path, false))
            {
                foreach (string line in data)
                {
                    sw.WriteLine(line);
                }
            }
        }
    }
}
