/*
 * Describes a roster need as a position, a role and a magnitude; a magnitude of 2 or more lowers
 * the minimum age from 23 to 18. Needs compare with each other by position and magnitude, and with
 * players by position and role, where a right winger counts as a left winger.
 */
using System;

using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;

namespace HLMCore.Model
{
    [Serializable]
    public class Needs
    {
        public Position Position { get; set; }
        public Role Role { get; set; }
        public int Magnetude { get; set; }
        public int MinimumAge { get; set; }

        public Needs(Position p, Role r, int magnetude = 1)
        {
            // With the default magnitude of 1, MinimumAge is 23.
            if (magnetude >= 2) MinimumAge = 18;
            else MinimumAge = 23;
            Position = p;
            Role = r;
            Magnetude = magnetude;
        }

        public bool Match(Needs need)
        {
            // Role is not compared, so two needs differing only in role match.
            if (Position == need.Position && Magnetude == need.Magnetude) return true;
            return false;
        }

        public bool Match(Player p)
        {
            Position pos = p.Position;
            if (pos == Position.RW) pos = Position.LW;
            if (Position == pos && Role == p.Role) return true;
            return false;
        }

        public override string ToString()
        {
            // LW and RW both print as "W", e.g. "Scorer W".
            return Role.ToString() + " " + (Position == Position.LW || Position == Position.RW ? "W" : Position.ToString());
        }
    }
}
