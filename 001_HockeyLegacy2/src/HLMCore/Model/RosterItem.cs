/*
 * Maps each roster file kind to its relative path and defines RosterItem, a downloadable entry
 * that GetString flattens to one semicolon-separated line and Load rebuilds from that line. The
 * two methods share a fixed field order, so a change to one must be mirrored in the other. Load
 * also sets IsOffline to true.
 */
using System;

namespace HLMCore.Model
{
    internal static class RosterExtension
    {
        /// <summary>
        /// Folder kinds (Faces, Logos) end with a slash, while the other kinds name a .txt file.
        /// Any value without a case yields an empty string, so callers get the bare base path
        /// instead of an error.
        /// </summary>
        public static string ToPath(this RosterFiles file)
        {
            switch (file) { 
                case RosterFiles.Faces:
                    return $"/Faces/";

                case RosterFiles.Logos:
                    return $"/Logos/";

                case RosterFiles.Jerseys:
                    return $"/Jerseys.txt";

                case RosterFiles.Picks:
                    return $"/Picks.txt";

                case RosterFiles.Players:
                    return $"/Players.txt";

                case RosterFiles.Leagues:
                    return $"/Leagues.txt";

                case RosterFiles.Coaches:
                    return $"/Coaches.txt";

                case RosterFiles.Stats:
                    return $"/Stats.txt";

                case RosterFiles.Teams:
                    return $"/Teams.txt";

                case RosterFiles.Config:
                    return $"/Config.txt";

                case RosterFiles.Rookies:
                    return $"/Rookies.txt";

                case RosterFiles.Retired:
                    return $"/Retired.txt";

                default:
                    return "";
            }
        }
    }

    [Serializable]
    public class RosterItem
    {
        /// <summary>
        /// Excluded from serialization, so its value is not stored with the item; only Load sets it
        /// to true.
        /// </summary>
        [NonSerialized]
        public bool IsOffline = false;

        public string Collection { get; set;}
        public string FirestoreId { get; set; }
        public int Id { get; set; }
        public string Author { get; set; }
        public float Size { get; set; }
        public string Description { get; set; }
        public int Downloads { get; set; }
        public string Name { get; set; }
        public string URL { get; set; }
        public DateTime Date { get; set; }
        public bool IsRoster { get; set; }
        public bool IsDownloaded { get; set; }
        public string Email { get; set; }
        public string StorageId { get; set; }
        public string FilePath { get; set; }
        

        public bool IsNew
        {
            get
            {
                // An item counts as new for five days after Date: one dated three days ago gives 3
                // <= 5, so true. A Date in the future gives a negative span and also counts as
                // new.
                return (DateTime.Now - Date).TotalDays <= 5;
            }
        }

        public bool IsVerified
        {
            get
            {
                return Author == "LANTALIO";
            }
        }

        public RosterItem(string collection)
        {
            Collection = collection;
        }

        public string GetString()
        {
            // Only nine properties are written; Collection, Email, StorageId, FilePath and the two
            // flags are not. Convert.ToInt32 rounds Size half to even (2.5 becomes 2), and Date
            // keeps only day, month and year, so the time of day is lost.
            return
            Author + ";" +
            URL + ";" +
            Name + ";" +
            Description + ";" +
            Downloads.ToString() + ";" +
            Convert.ToInt32(Size).ToString() + ";" +
            Id + ";" +
            Date.Day + "," +
            Date.Month + "," +
            Date.Year + ";" +
            FirestoreId;
        }

        public void Load(string content)
        {
            IsOffline = true;
            // Expects the nine parts in GetString order. Fewer parts throw
            // IndexOutOfRangeException, and a non-numeric count, size or id makes Convert.ToInt32
            // throw FormatException.
            var _content = content.Split(new string[] { ";" }, StringSplitOptions.None);
            Author = _content[0];
            URL = _content[1];
            Name = _content[2];
            Description = _content[3];
            Downloads = Convert.ToInt32(_content[4]);
            Size = Convert.ToInt32(_content[5]);
            Id = Convert.ToInt32(_content[6]);
            var _date = _content[7].Split(new string[] { "," }, StringSplitOptions.None);
            // The date is written as day,month,year, so the indices are reversed here for the
            // DateTime(year, month, day) constructor: part 2 is the year, part 1 the month and
            // part 0 the day.
            Date = new DateTime(Convert.ToInt32(_date[2]), Convert.ToInt32(_date[1]), Convert.ToInt32(_date[0]));
            FirestoreId = _content[8];
        }
    }
}
