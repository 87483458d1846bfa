/*
 * Fills a lineup's two power-play and two penalty-kill units and tops up a thin roster with
 * generated players, on top of the forward, defense and goalie arrays held by the partial class.
 * Each special-teams builder first clears slots whose player is gone, off the lineup or no longer
 * listed in the lock array, and then refills the open slots of the first unit by rating. The
 * second unit is then filled from whoever is left. Roster generation picks per-position targets
 * from the team type and creates random players, adding each one to the team's skater or goalie
 * list. SetUnderCap can send the costlier of the two extra forwards to the affiliate when the team
 * is only a little over the cap.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;

#endregion

namespace HLMCore.Model
{
  public partial class Lineup
  {
    private void SetPowerPlay()
    {
      // A slot survives only if its player still exists, is on the lineup and its id appears
      // anywhere in PowerPlayLocked; otherwise its id, player and lock entry are all reset to
      // -1/null.
      for (var i = 0; i < PowerPlayIds.Length; i++)
      {
        var player = League.GetPlayer(PowerPlayIds[i], true);
        if (player == null || !OnLineup(player) || PowerPlayLocked.Count(x => x == PowerPlayIds[i]) == 0)
        {
          PowerPlayIds[i] = -1;
          PowerPlay[i] = null;
          PowerPlayLocked[i] = -1;
        }
      }

      for (var j = 0; j < PowerPlayIds2.Length; j++)
      {
        var player = League.GetPlayer(PowerPlayIds2[j], true);
        if (player == null || !OnLineup(player) || PowerPlayLocked.Count(x => x == PowerPlayIds2[j]) == 0)
        {
          PowerPlayIds2[j] = -1;
          PowerPlay2[j] = null;
          // Second-unit lock entries sit after the first unit's, offset by the length of the
          // second-unit id array.
          PowerPlayLocked[j + PowerPlayIds2.Length] = -1;
        }
      }

      // Forward candidates are the first 12 forwards that are not locked, ranked by Offense, best
      // first.
      var list =
        (from x in Forwards.Take(12)
         where x != null && !IsPowerPlayLocked(x)
         orderby (x != null ? x.Offense : 0) descending
         select x).ToList();
      for (var i = 0; i < 3; i++)
      {
        if (PowerPlayLocked[i] == -1)
        {
          // An empty candidate list passes null to the slot-setting overload.
          var skater = list.FirstOrDefault();
          SetPowerPlay(i, skater);
          if (list.Count > 0)
          {
            list.RemoveAt(0);
          }
        }
      }
      // Forwards left over from the forward slots compete with the first six defensemen for the
      // two point slots, so a forward can end up on the point.
      list.AddRange(Defenses.Take(6).ToList());
      var list2 =
        (from x in list
         where x != null && !IsPowerPlayLocked(x)
         orderby (x != null ? x.Offense : 0) descending
         select x).ToList();
      for (var i = 3; i < 5; i++)
      {
        if (PowerPlayLocked[i] == -1)
        {
          var skater2 = list2.FirstOrDefault();
          SetPowerPlay(i, skater2);
          if (list2.Count > 0)
          {
            list2.RemoveAt(0);
          }
        }
      }

      // Slot 1 is meant to hold a center: when it is unlocked and not a C, the first center found
      // on the unit is swapped into it, unless that center's slot is locked.
      if (PowerPlayLocked[1] == -1 && PowerPlay[1].Position != Position.C)
      {
        if (PowerPlay.Count(x => x.Position == Position.C) > 0)
        {
          var skater3 = PowerPlay.First(x => x.Position == Position.C);
          var num = Array.IndexOf(PowerPlay, skater3);
          if (PowerPlayLocked[num] == -1)
          {
            SwitchPowerPlay(num, 1);
          }
        }
      }

      // Second-unit candidates exclude anyone already on either unit, so no player appears twice
      // across the two units.
      var source2 = Forwards.Take(12).ToList();
      source2.RemoveAll(x =>
        x == null || PowerPlayIds.Count(y => y == x.ID) > 0 || PowerPlayIds2.Count(y => y == x.ID) > 0);
      var list3 = source2.OrderByDescending(x => x.Offense).ToList();
      var list4 = Defenses.Take(6).ToList();
      list4.RemoveAll(x =>
        x == null || PowerPlayIds.Count(y => y == x.ID) > 0 || PowerPlayIds2.Count(y => y == x.ID) > 0);
      var list5 = list4.OrderByDescending(x => x.Offense).ToList();
      // Each open slot i takes the i-th ranked forward, so the pick depends on the slot's position
      // rather than on how many slots were already filled.
      for (var i = 0; i < 3; i++)
      {
        if (PowerPlayIds2[i] == -1)
        {
          PowerPlayIds2[i] = list3[i].ID;
          PowerPlay2[i] = list3[i];
        }
      }

      for (var i = 3; i < 5; i++)
      {
        if (PowerPlayIds2[i] == -1)
        {
          // Defense slots 3 and 4 map to ranks 0 and 1 of the defense list.
          PowerPlayIds2[i] = list5[i - 3].ID;
          PowerPlay2[i] = list5[i - 3];
        }
      }
    }

    /// <summary>
    /// Works like the power-play builder, but ranks by Defense and uses four slots, two forwards
    /// and two defensemen.
    /// </summary>
    private void SetPenaltyKill()
    {
      for (var i = 0; i < PenaltyKillIds.Length; i++)
      {
        var player = League.GetPlayer(PenaltyKillIds[i], true);
        // Unlocked or invalid slots on both units are cleared, so only locked, still-valid choices
        // survive the rebuild.
        if (player == null || !OnLineup(player) || PenaltyKillLocked.Count(x => x == PenaltyKillIds[i]) == 0)
        {
          PenaltyKillIds[i] = -1;
          PenaltyKill[i] = null;
          PenaltyKillLocked[i] = -1;
        }
      }

      for (var j = 0; j < PenaltyKillIds2.Length; j++)
      {
        var player = League.GetPlayer(PenaltyKillIds2[j], true);
        if (player == null || !OnLineup(player) || PenaltyKillLocked.Count(x => x == PenaltyKillIds2[j]) == 0)
        {
          PenaltyKillIds2[j] = -1;
          PenaltyKill2[j] = null;
          PenaltyKillLocked[j + PenaltyKillIds2.Length] = -1;
        }
      }

      var list =
        (from x in Forwards.Take(12)
         where x != null && !IsPenaltyKillLocked(x)
         orderby (x != null ? x.Defense : 0) descending
         select x).ToList();
      for (var i = 0; i < 2; i++)
      {
        if (PenaltyKillLocked[i] == -1)
        {
          var skater = list.FirstOrDefault();
          SetPenaltyKill(i, skater);
          if (list.Count > 0)
          {
            list.RemoveAt(0);
          }
        }
      }

      // Unlike the power play, the defense slots draw only from the first six defensemen, with no
      // leftover forwards.
      list =
        (from x in Defenses.Take(6)
         where x != null && !IsPenaltyKillLocked(x)
         orderby (x != null ? x.Defense : 0) descending
         select x).ToList();
      for (var i = 2; i < 4; i++)
      {
        if (PenaltyKillLocked[i] == -1)
        {
          var skater2 = list.FirstOrDefault();
          SetPenaltyKill(i, skater2);
          if (list.Count > 0)
          {
            list.RemoveAt(0);
          }
        }
      }

      var source2 = Forwards.Take(12).ToList();
      source2.RemoveAll(x =>
        x == null || PenaltyKillIds.Count(y => y == x.ID) > 0 || PenaltyKillIds2.Count(y => y == x.ID) > 0);
      var list2 = source2.OrderByDescending(x => x.Defense).ToList();
      var list3 = Defenses.Take(6).ToList();
      list3.RemoveAll(x =>
        x == null || PenaltyKillIds.Count(y => y == x.ID) > 0 || PenaltyKillIds2.Count(y => y == x.ID) > 0);
      var list4 = list3.OrderByDescending(x => x.Defense).ToList();
      // A running counter hands out the candidates in order, so open slots take ranks 0, 1 and so
      // on, however many slots are kept.
      var num = 0;
      for (var i = 0; i < 2; i++)
      {
        if (PenaltyKillIds2[i] == -1)
        {
          PenaltyKillIds2[i] = list2[num].ID;
          PenaltyKill2[i] = list2[num++];
        }
      }

      num = 0;
      for (var i = 2; i < 4; i++)
      {
        if (PenaltyKillIds2[i] == -1)
        {
          PenaltyKillIds2[i] = list4[num].ID;
          PenaltyKill2[i] = list4[num++];
        }
      }
    }

    private void SetOnRoster()
    {
      // Every listed player counts as on the roster, but only dressed players count as on the
      // lineup: the first 12 forwards, the first 6 defensemen and every goalie.
      for (var i = 0; i < Forwards.Length; i++)
      {
        if (Forwards[i] != null)
        {
          SetOnRoster(Forwards[i], true);
          SetOnLineup(Forwards[i], i <= 11);
        }
      }
      for (var i = 0; i < Defenses.Length; i++)
      {
        if (Defenses[i] != null)
        {
          SetOnRoster(Defenses[i], true);
          SetOnLineup(Defenses[i], i <= 5);
        }
      }
      for (var i = 0; i < Goalies.Length; i++)
      {
        if (Goalies[i] != null)
        {
          SetOnRoster(Goalies[i], true);
          SetOnLineup(Goalies[i], true);
        }
      }
    }

    private void GenerateMissingPlayers(List<Skater> forwards, List<Skater> defenses, List<Goalie> goalies,
      int[] locked)
    {
      // Players for a minor-league team are generated under the affiliate's id rather than its
      // own.
      var num = TeamId;
      if (Team.LeagueId == LeagueId.Minor)
      {
        num = Team.Affiliate;
      }
      // Targets are 12 forwards, 6 defensemen and 2 goalies, or 14, 7 and 3 when Team.IsMinor.
      var num2 = 12;
      var num3 = 6;
      var num4 = 2;
      if (Team.IsMinor)
      {
        num2 = 14;
        num3 = 7;
        num4 = 3;
      }
      // Locked players count toward the target. For example, 9 forwards plus 1 locked against a
      // target of 12 generates 2 forwards. Goalie counts ignore locked.
      if (forwards.Count + locked[0] < num2)
      {
        var num5 = num2 - forwards.Count - locked[0];
        for (var i = 0; i < num5; i++)
        {
          var skater = GenerateForward(num);
          forwards.Add(skater);
        }
      }
      if (defenses.Count + locked[1] < num3)
      {
        var num6 = num3 - defenses.Count - locked[1];
        for (var j = 0; j < num6; j++)
        {
          var skater2 = GenerateDefense(num);
          defenses.Add(skater2);
        }
      }
      if (goalies.Count < num4)
      {
        var num7 = num4 - goalies.Count;
        for (var k = 0; k < num7; k++)
        {
          var goalie = GenerateGoalie(num);
          goalies.Add(goalie);
        }
      }
    }

    private Skater GenerateForward(int teamId)
    {
      var position = Position.C;
      // Next(0, 3) yields 0, 1 or 2, giving LW, RW or C (the default) with equal odds.
      var num = League.Generator.Next(0, 3);
      if (num == 0)
      {
        position = Position.LW;
      }
      else if (num == 1)
      {
        position = Position.RW;
      }
      var playerType = PlayerType.PLM;
      // The four results map to PWF, SNP, TWF and PLM (the default) with equal odds.
      var num2 = League.Generator.Next(0, 4);
      if (num2 == 0)
      {
        playerType = PlayerType.PWF;
      }
      else if (num2 == 1)
      {
        playerType = PlayerType.SNP;
      }
      else if (num2 == 2)
      {
        playerType = PlayerType.TWF;
      }
      // International teams get players from the country given by the team's short city name.
      // Their potential is 60 with League.Year - 30 as the year argument, or 50 with League.Year -
      // 19 for junior teams.
      if (Team.IsInternationTeam)
      {
        var potential = 60;
        var year = League.Year - 30;
        if (Team.IsJuniorTeam)
        {
          potential = 50;
          year = League.Year - 19;
        }
        var skater = (Skater)League.GeneratePlayer(teamId, position, playerType, Conv.GetCountryFromShort(Team.ShortCity), potential, 5, Potential.Depth, year);
        if (Team.IsJuniorTeam)
        {
          // The new player gets a stat entry for this year's tournament, World Juniors for junior
          // teams and World Cup otherwise.
          skater.AddStat(LeagueId.WorldJuniors, teamId, StatType.WorldJuniors, League.Year);
        } else
        {
          skater.AddStat(LeagueId.WorldCup, teamId, StatType.WorldCup, League.Year);
        }
        // OnRoster is set only when the team plays in the Major league; minor-league generated
        // players start off it.
        skater.OnRoster = Team.LeagueId == LeagueId.Major;
        TeamSkater.Add(skater);
        return skater;
      }
      var skater2 = (Skater)League.GeneratePlayer(teamId, position, playerType);
      skater2.OnRoster = Team.LeagueId == LeagueId.Major;
      TeamSkater.Add(skater2);
      return skater2;
    }

    private Skater GenerateDefense(int teamId)
    {
      var playerType = PlayerType.OFD;
      // Values 0, 1 and 2 give TWD, DFD and OFD with equal odds.
      var num = League.Generator.Next(0, 3);
      if (num == 0)
      {
        playerType = PlayerType.TWD;
      }
      else if (num == 1)
      {
        playerType = PlayerType.DFD;
      }
      if (Team.IsInternationTeam)
      {
        var potential = 60;
        var year = League.Year - 30;
        if (Team.IsJuniorTeam)
        {
          potential = 50;
          year = League.Year - 19;
        }
        var skater = (Skater)League.GeneratePlayer(teamId, Position.D, playerType, Conv.GetCountryFromShort(Team.ShortCity), potential, 5, Potential.Depth, year);
        if (Team.IsJuniorTeam)
        {
          skater.AddStat(LeagueId.WorldJuniors, teamId, StatType.WorldJuniors, League.Year);
        } else
        {
          skater.AddStat(LeagueId.WorldCup, teamId, StatType.WorldCup, League.Year);
        }
        skater.OnRoster = Team.LeagueId == LeagueId.Major;
        TeamSkater.Add(skater);
        return skater;
      }
      var skater2 = (Skater)League.GeneratePlayer(teamId, Position.D, playerType);
      skater2.OnRoster = Team.LeagueId == LeagueId.Major;
      TeamSkater.Add(skater2);
      return skater2;
    }

    private Goalie GenerateGoalie(int teamId)
    {
      if (Team.IsInternationTeam)
      {
        var potential = 60;
        var year = League.Year - 30;
        if (Team.IsJuniorTeam)
        {
          potential = 50;
          year = League.Year - 19;
        }
        // Goalies are always generated with the HYB player type, following the same international
        // rules as skaters.
        var goalie = (Goalie)League.GeneratePlayer(teamId, Position.G, PlayerType.HYB, Conv.GetCountryFromShort(Team.ShortCity), potential, 5, Potential.Depth, year);
        if (Team.IsJuniorTeam)
        {
          goalie.AddStat(LeagueId.WorldJuniors, teamId, StatType.WorldJuniors, League.Year);
        } else
        {
          goalie.AddStat(LeagueId.WorldCup, teamId, StatType.WorldCup, League.Year);
        }
        goalie.OnRoster = Team.LeagueId == LeagueId.Major;
        TeamGoalie.Add(goalie);
        return goalie;
      }
      var goalie2 = (Goalie)League.GeneratePlayer(teamId, Position.G, PlayerType.HYB);
      goalie2.OnRoster = Team.LeagueId == LeagueId.Major;
      TeamGoalie.Add(goalie2);
      return goalie2;
    }

    private void SetUnderCap()
    {
      var capSpace = League.GetTeam(TeamId).CapSpace;
      // Acts only when the team is over the cap by no more than League.MinSalary. For example,
      // with a 500 minimum a shortfall of 300 qualifies but 600 does not. Expects Forwards to have
      // at least 14 slots.
      if (capSpace < 0 && Math.Abs(capSpace) <= League.MinSalary)
      {
        var player = Forwards[12];
        var player2 = Forwards[13];
        var num = player?.Contract.Salary ?? 0;
        // The 14th forward is chosen on a salary tie or when the 13th is missing. If both are
        // missing, nothing is sent down.
        var player3 = (player2?.Contract.Salary ?? 0) >= num ? player2 : player;
        if (player3 != null)
        {
          // The chosen forward goes in the second player list of the move from this team to its
          // affiliate; the first list is empty.
          League.Mouvement(Team, League.GetTeam(Team.Affiliate), new List<Player>(), new List<Player>
          {
            player3
          }, false, true);
        }
      }
    }
  }
}
