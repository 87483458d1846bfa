/*
 * Records a number retired by a team, with the name shown for it. ToString writes it as
 * "teamId;number;name", and the string constructor reads that form back.
 */
using Hockey_Legacy_2.Model;
using System;

namespace HLMCore.Model
{
    [Serializable]
    public class RetiredNumber
    {
        public string Name { get; set; }
        public int Number { get; set; }
        public int TeamId { get; set; }
        public int PlayerId { get; set; }

        public RetiredNumber(Player player, Team team, int number)
        {
            this.Name = player.LastName;
            this.Number = number;
            this.TeamId = team.ID;
            this.PlayerId = player.ID;
        }

        /// <summary>
        /// PlayerId keeps its default of 0 with this constructor.
        /// </summary>
        public RetiredNumber(string name, int teamId, int number)
        {
            this.Name = name;
            this.Number = number;
            this.TeamId = teamId;
        }

        public RetiredNumber(string content)
        {
            // Expects at least three parts; non-numeric ID or number text makes Convert throw. If
            // the name contains ';', only its first part is kept; for example, "12;9;A;B" gives
            // the name "A".
            string[] contents = content.Split(';');
            this.TeamId = Convert.ToInt32(contents[0]);
            this.Number = Convert.ToInt32(contents[1]);
            this.Name = contents[2];
        }

        public override string ToString()
        {
            return this.TeamId.ToString() + ";" + this.Number.ToString() + ";" + this.Name;
        }

        public RetiredNumber Copy()
        {
            return new RetiredNumber(this.Name, this.TeamId, this.Number);
        }
    }
}
