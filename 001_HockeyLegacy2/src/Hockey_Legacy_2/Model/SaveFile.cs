/*
 * Manages one saved game as a folder at League.FileLoad.Path() + FolderPath + BasePath, holding
 * info.txt metadata, save.hlm or auto.hlm game state, static.hlm past-season stats and a retired
 * folder of per-year player files. Save creates the folder, rewrites info.txt, writes the dynamic
 * state through a temporary "b" file and rewrites static history when the league year differs from
 * the stored Year. The path constructor loads an existing save by parsing info.txt through
 * ReadInfo. Every path is rebuilt on each call from League static state and FolderPath, so
 * League.FileLoad must be ready first.
 */
using HLMCore.Model;
using MathNet.Numerics.Distributions;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Hockey_Legacy_2.Model
{
    public class SaveFile
    {
        /// <summary>
        /// Folder name under FolderPath; new saves use the current year, month, day, hour, minute
        /// and second joined as digits.
        /// </summary>
        public string BasePath { get; set; }
        /// <summary>
        /// League year at the last save or load, 0 when unknown; Save compares it with League.Year
        /// to decide whether static history is rewritten.
        /// </summary>
        public int Year { get; set; }
        public string Name { get; set; }
        public string DateCreated { get; set; }
        public int TeamId { get; set; }
        /// <summary>
        /// Set by Save and ReadInfo; SaveRetired checks it to force a first save so the folder
        /// exists.
        /// </summary>
        public bool Saved { get; set; }
        /// <summary>
        /// Either "/Save/" or "/Challenge/", placed between the root path and BasePath.
        /// </summary>
        public string FolderPath { get; set; }

        /// <summary>
        /// New save not yet on disk; Year stays 0, so the first Save always writes static history
        /// unless League.Year is 0.
        /// </summary>
        public SaveFile(int teamId, string name)
        {
            BasePath = DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString();
            TeamId = teamId;
            Name = name;
            DateCreated = DateTime.Now.ToShortDateString();
            FolderPath = "/Save/";
        }

        /// <summary>
        /// Only the last '/' segment is kept as BasePath, so a full folder path can be passed;
        /// metadata is then read from the "/Save/" folder.
        /// </summary>
        public SaveFile(string basepath)
        {
            string[] split = basepath.Split('/');
            BasePath = split[split.Length - 1];
            FolderPath = "/Save/";
            ReadInfo();
        }

        /// <summary>
        /// Challenge saves take their folder name from the challenge; no metadata is read and Saved
        /// stays false.
        /// </summary>
        public SaveFile(Challenge challenge)
        {
            BasePath = challenge.ToString();
            FolderPath = "/Challenge/";
        }

        /// <summary>
        /// Must be called before any path-based method, since every path is built from FolderPath
        /// at call time.
        /// </summary>
        public void SetIsChallenge ()
        {
            FolderPath = "/Challenge/";
        }

        public bool Save(SaveUtil s, bool auto)
        {
            // Captured before Year is overwritten, e.g. a save loaded at year 5 while League.Year
            // is 6 gives a mismatch and static.hlm is rewritten.
            int oldyear = Year;
            Initialise();
            Saved = true;
            Year = League.Year;
            SaveInfo();
            // Static history is still written when the dynamic write fails; the return value
            // reflects only the dynamic file.
            bool success = SaveDynamic(s , auto);
            if (oldyear != League.Year)
            {
                SaveStatic();
            }
            return success;
        }

        /// <summary>
        /// Directory.CreateDirectory does nothing when the folder exists, so this is safe to repeat
        /// on every Save; an empty info.txt is created only when missing.
        /// </summary>
        private void Initialise()
        {
            // Path.Combine with one string returns it unchanged; the separators come from
            // FolderPath and the literal "/".
            string directory = Path.Combine(new string[] { League.FileLoad.Path() + FolderPath + BasePath });
            Directory.CreateDirectory(directory);
            Directory.CreateDirectory(directory + "/retired" );
            if (!File.Exists(directory + "/info.txt"))
            {
                using (FileStream fileStream = new FileStream(directory + "/info.txt", FileMode.Create))
                {
                    fileStream.Write(new byte[0], 0, 0);
                }
            }
        }

        /// <summary>
        /// Converts bytes to megabytes by dividing by 1024 twice, e.g. 3,145,728 bytes gives 3.0.
        /// </summary>
        public float GetSize ()
        {
            return (float)((float)GetSize(new DirectoryInfo(League.FileLoad.Path() + FolderPath + BasePath)) / 1024) / 1024;
        }

        /// <summary>
        /// Recursively sums file lengths in this folder and every subfolder.
        /// </summary>
        private long GetSize(DirectoryInfo d)
        {
            long size = 0;
            FileInfo[] files = d.GetFiles();
            DirectoryInfo[] directories = d.GetDirectories();

            foreach (FileInfo f in files)
            {
                size += f.Length;
            }

            foreach(DirectoryInfo s in directories)
            {
                size += GetSize(s);
            }

            return size;
        }

        /// <summary>
        /// Overwrites info.txt in the fixed order name, year, team, date that ReadInfo reads back
        /// line by line.
        /// </summary>
        private void SaveInfo()
        {
            using (StreamWriter writetext = new StreamWriter(League.FileLoad.Path() + FolderPath + BasePath + "/info.txt", false))
            {
                writetext.WriteLine("name=" + Name);
                writetext.WriteLine("year=" + Year.ToString());
                writetext.WriteLine("team=" + TeamId.ToString());
                writetext.WriteLine("date=" + DateCreated);
            }
        }

        /// <summary>
        /// Writes each player as ID.phlm under retired/League.Year; any folder for that year is
        /// deleted first, so a second call in the same year replaces the first, and with
        /// KeepRetired 0 the folder is removed and nothing is written.
        /// </summary>
        public void SaveRetired (List<Player> retired)
        {
            if (League.GameConfig.KeepRetired != 0 && !Saved)
            {
                SaveUtil s = new SaveUtil();
                this.Save(s, true);
            }

            string directory = Path.Combine(new string[] { League.FileLoad.Path() + FolderPath + BasePath });
            if (Directory.Exists(directory + "/retired/" + League.Year.ToString()))
            {
                Directory.Delete(directory + "/retired/" + League.Year.ToString(), true);
            }
            if (League.GameConfig.KeepRetired != 0)
            {
                Directory.CreateDirectory(directory + "/retired/" + League.Year.ToString());
                foreach (Player p in retired)
                {
                    using (FileStream fileStream = File.Open(directory + "/retired/" + League.Year.ToString() + "/" + p.ID.ToString() + ".phlm", FileMode.Create))
                    {
                        BinaryFormatter bf = new BinaryFormatter();
                        bf.Serialize(fileStream, p);
                        fileStream.Close();
                        fileStream.Dispose();
                    }
                }
            }
        }

        public void DeleteRetired ()
        {
            if (League.GameConfig.KeepRetired >= 0)
            {
                string directory = Path.Combine(new string[] { League.FileLoad.Path() + FolderPath + BasePath });
                Directory.CreateDirectory(directory + "/retired/");
                List<string> years = Directory.GetDirectories(directory + "/retired/").ToList();

                foreach (string s in years)
                {
                    // The last '/' segment is the year, because the search path passed in ends in
                    // "/retired/"; a folder name that is not an integer makes Convert throw.
                    string[] split = s.Split('/');
                    int year = Convert.ToInt32(split[split.Length - 1]);
                    // Keeps years from League.Year - KeepRetired upward, e.g. League.Year 20 and
                    // KeepRetired 3 delete folders below 17 and keep 17 to 20.
                    if (year < League.Year - League.GameConfig.KeepRetired)
                    {
                        Directory.Delete(directory + "/retired/" + year.ToString(), true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no file exists for that year and ID; a loaded player is flagged
        /// Retired.
        /// </summary>
        public Player GetRetired (int year, int id)
        {
            string directory = Path.Combine(new string[] { League.FileLoad.Path() + FolderPath + BasePath + "/retired/" + year.ToString() + "/" + id.ToString() + ".phlm" });

            Player p = null;

            if (File.Exists(directory))
            {
                using (FileStream fileStream = File.Open(directory, FileMode.Open))
                {
                    BinaryFormatter bf2 = new BinaryFormatter();
                    fileStream.Position = 0;
                    fileStream.Seek(0, SeekOrigin.Begin);
                    p = (Player)bf2.Deserialize(fileStream);
                    p.Retired = true;
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }

            return p;
        }

        /// <summary>
        /// Serializes into saveFile + "b" first; on any exception the temporary file is removed and
        /// false is returned with the previous save untouched, otherwise the old file is replaced
        /// by moving the temporary one onto its name.
        /// </summary>
        private bool SaveDynamic(SaveUtil s, bool auto)
        {
            string saveFile = auto ? GetDynamicAutoSave() : GetDynamicSave();

            try
            {
                if (File.Exists(saveFile + "b"))
                {
                    File.Delete(saveFile + "b");
                }
                using (FileStream fileStream = File.Open(saveFile + "b", FileMode.Create))
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Serialize(fileStream, s);
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }
            catch (Exception)
            {
                if (File.Exists(saveFile + "b"))
                {
                    File.Delete(saveFile + "b");
                }
                return false;
            }
            if (File.Exists(saveFile))
            {
                File.Delete(saveFile);
            }
            if (File.Exists(saveFile + "b"))
            {
                File.Move(saveFile + "b", saveFile);
            }
            return true;
        }

        /// <summary>
        /// Gathers every non-null stats entry from years other than League.Year for all teams, plus
        /// minor teams when that option is on, and serializes them as one list into static.hlm,
        /// replacing it.
        /// </summary>
        private void SaveStatic()
        {
            List<object> allHistory = new List<object>();

            foreach (Team t in League.TeamList)
            {
                allHistory.AddRange(t.StatsList.Where(x => x != null && x.Year != League.Year));
            }

            if (League.GameConfig.MinorLeague)
            {
                foreach (Team t in League.MinorTeamList)
                {
                    allHistory.AddRange(t.StatsList.Where(x => x != null && x.Year != League.Year));
                }
            }

            using (FileStream fileStream = File.Open(GetStaticSave(), FileMode.Create))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(fileStream, allHistory);
                fileStream.Close();
                fileStream.Dispose();
            }
        }

        /// <summary>
        /// Reads fields in the order SaveInfo writes them, each falling back on its own to
        /// "Unknown" or 0 if a line is missing or malformed; Saved is set even when info.txt is
        /// absent.
        /// </summary>
        private void ReadInfo()
        {
            Saved = true;

            if (File.Exists(League.FileLoad.Path() + FolderPath + BasePath + "/info.txt"))
            {
                using (StreamReader streamReader = new StreamReader(League.FileLoad.Path() + FolderPath + BasePath + "/info.txt"))
                {
                    try
                    {
                        Name = streamReader.ReadLine().Split('=')[1];
                    }
                    catch (Exception)
                    {
                        Name = "Unknown";
                    }
                    try
                    {
                        Year = Convert.ToInt32(streamReader.ReadLine().Split('=')[1]);
                    }
                    catch (Exception)
                    {
                        Year = 0;
                    }
                    try
                    {
                        TeamId = Convert.ToInt32(streamReader.ReadLine().Split('=')[1]);
                    }
                    catch (Exception)
                    {
                        TeamId = 0;
                    }
                    // The date line is optional; when absent DateCreated keeps its previous value.
                    if (!streamReader.EndOfStream)
                    {
                        try
                        {
                            DateCreated = streamReader.ReadLine().Split('=')[1];
                        }
                        catch (Exception)
                        {
                            DateCreated = DateTime.Now.ToShortDateString();
                        }
                    }
                }
            }
            else
            {
                Name = "Unknown";
                Year = 0;
                TeamId = 0;
                DateCreated = DateTime.Now.ToShortDateString();
            }
        }

        /// <summary>
        /// Manual save path; GetDynamicAutoSave gives the autosave path in the same folder.
        /// </summary>
        public string GetDynamicSave ()
        {
            return League.FileLoad.Path() + FolderPath + BasePath + "/save.hlm";
        }

        public string GetStaticSave()
        {
            return League.FileLoad.Path() + FolderPath + BasePath + "/static.hlm";
        }

        public string GetDynamicAutoSave()
        {
            return League.FileLoad.Path() + FolderPath + BasePath + "/auto.hlm";
        }

        /// <summary>
        /// Checks only for auto.hlm; HasSave checks save.hlm, and neither looks at static.hlm.
        /// </summary>
        public bool HasAutoSave()
        {
            return File.Exists(League.FileLoad.Path() + FolderPath + BasePath + "/auto.hlm");
        }

        public bool HasSave()
        {
            return File.Exists(League.FileLoad.Path() + FolderPath + BasePath + "/save.hlm");
        }

        public void Rename (string name)
        {
            Name = name;
            SaveInfo();
        }

        /// <summary>
        /// Copies the whole folder tree into a new timestamp-named folder and returns a SaveFile
        /// for it with " Copy" appended to its name.
        /// </summary>
        public SaveFile Duplicate ()
        {
            string oldPath = League.FileLoad.Path() + FolderPath + BasePath;
            string newPath = League.FileLoad.Path() + FolderPath + DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString();

            //Now Create all of the directories
            foreach (string dirPath in Directory.GetDirectories(oldPath, "*",
                SearchOption.AllDirectories))
                Directory.CreateDirectory(dirPath.Replace(oldPath, newPath));

            //Copy all the files
            foreach (string newPath2 in Directory.GetFiles(oldPath, "*.*",
                SearchOption.AllDirectories))
                File.Copy(newPath2, newPath2.Replace(oldPath, newPath));
            // The path constructor reads metadata from "/Save/", so FolderPath is restored and
            // ReadInfo run again to pick up the copy's info in a challenge folder.
            SaveFile save = new SaveFile(newPath);
            save.FolderPath = FolderPath;
            save.ReadInfo();
            save.Name += " Copy";
            save.SaveInfo();
            return save;
        }

        /// <summary>
        /// Creates BasePath.zip beside the save folder, deleting an older archive first since
        /// CreateFromDirectory will not overwrite.
        /// </summary>
        public void Zip()
        {
            if (File.Exists(League.FileLoad.Path() + FolderPath + BasePath + ".zip"))
            {
                File.Delete(League.FileLoad.Path() + FolderPath + BasePath + ".zip");
            }
            ZipFile.CreateFromDirectory(League.FileLoad.Path() + FolderPath + BasePath, League.FileLoad.Path() + FolderPath + BasePath + ".zip");
        }

        public void DeleteZip()
        {
            string oldPath = League.FileLoad.Path() + FolderPath + BasePath;
            if (File.Exists(oldPath + ".zip"))
            {
                File.Delete(oldPath + ".zip");
            }
        }

        /// <summary>
        /// In-memory copy pointing at the same folder; the constructor resets FolderPath to
        /// "/Save/", Saved to false and DateCreated to today.
        /// </summary>
        public SaveFile Copy ()
        {
            SaveFile save = new SaveFile(TeamId, Name);
            save.BasePath = BasePath;
            save.Year = Year;
            return save;
        }

        /// <summary>
        /// Removes the folder and everything in it; a zip made by Zip sits outside the folder and
        /// is left in place.
        /// </summary>
        public void Delete ()
        {
            Directory.Delete(League.FileLoad.Path() + FolderPath + BasePath, true);
        }
    }
}
