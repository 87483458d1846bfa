/*
 * Holds one news entry tied to a team. Because Team is not serialized, Save copies its ID into
 * TeamId (-1 for no team) before saving, and Load looks the team up again afterwards.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using System;

namespace Hockey_Legacy_2.Model
{
    [Serializable]
    public class NewsItem
    {
        public NewsType Type { get; set; }
        [NonSerialized]
        public Team Team;
        public int TeamId { get; set; }
        public DateTime Date { get; set; }
        public string Content { get; set; }
        public bool Popular { get; set; }
        public int Id { get; set; }
        
        public NewsItem(NewsType type, Team team, DateTime date, string content, int id)
        {
            Type = type;
            Team = team;
            Date = date;
            Content = content;
            Id = id;
        }
        public void Load()
        {
            // With TeamId -1, Team is left unchanged, so it stays null after deserialization.
            if (TeamId >= 0)
            {
                Team = League.GetTeam(TeamId);
            }
        }
        public void Save()
        {
            TeamId = Team == null ? -1 : Team.ID;
        }
    }
}
