/*
 * Tracks cup challenges, each tied to one team and a span of seasons starting in 2020. A Challenge
 * keeps only the team id for serialization and resolves the Team through Load, so
 * ChallengeWrapper.Load must run after deserialization and before titles or descriptions are
 * built. CheckChallenge compares the latest winner in TrophyManagement.LC with the team. On a
 * match it updates the matching entry in League.Challenges, unlocks the next one, saves, and
 * queues a notification; otherwise it expires the challenge once its seasons have run out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using Hockey_Legacy_2.Trophies;

namespace HLMCore.Model
{
    [Serializable]
    public class ChallengeWrapper
    {
        public List<Challenge> Challenges { get; set; }
        public ChallengeWrapper(List<Challenge> challenges)
        {
            this.Challenges = challenges;
        }

        public void Load()
        {
            foreach(Challenge c in Challenges) { c.Load(); }
        }
    }
    [Serializable]
    public class Challenge
    {
        public int TeamId { get; set; }
        /// <summary>
        /// Not serialized; Load rebuilds it from TeamId.
        /// </summary>
        [NonSerialized]
        public Team Team;
        public ChallengeType Type { get; set; }
        public int StartingYear { get; set; }
        public int EndingYear { get; set; }
        public DateTime EndDate { get; set; }
        public bool Success { get; set; }
        public bool Expired { get; set; }
        public bool Locked { get; set; }
        public int Id { get; set; }
        /// <summary>
        /// Example: yearCount 3 gives EndingYear 2023, and a Cup challenge then ends on 21 June
        /// 2023. Load runs here so Team is ready at once.
        /// </summary>
        public Challenge(ChallengeType type, int yearCount, int teamId, int id)
        {
            Type = type;
            StartingYear = 2020;
            EndingYear = 2020 + yearCount;
            TeamId = teamId;
            Locked = true;
            Id = id;
            if(Type == ChallengeType.Cup)
            {
                //challenge ends on EndingYear, June 21
                EndDate = new DateTime(EndingYear, 6, 21);
            }
            Load();
        }
        public void Load()
        {
            Team = League.GetTeam(TeamId);
        }
        public void CheckChallenge()
        {
            if(Type == ChallengeType.Cup)
            {
                if(TrophyManagement.LC.WinnerList.Last() == TeamId)
                {
                    //challenge complete
                    int idx = League.Challenges.IndexOf(League.Challenges.FirstOrDefault(x => x.ToString() == this.ToString()));
                    Success = true;
                    Expired = true;
                    League.Challenges[idx].Success = true;
                    League.Challenges[idx].Expired = true;
                    //if the index that this challenge is at in the list is lower than the last one, unlock the next one
                    if(idx < League.Challenges.Count - 1)
                    {
                        // The order of League.Challenges sets the unlock chain, and the last
                        // challenge unlocks nothing.
                        League.Challenges[idx + 1].Locked = false;
                    }
                    //save
                    SaveUtil.SaveChallengeProgression(new ChallengeWrapper(League.Challenges));
                    //send notif
                    Notification n = new Notification(50, "", "", "Dismiss", NotifType.Alert);
                    // The notification goes on the day two after today; First throws if DayList
                    // has no such day.
                    League.DayList.First(x => x.ID == League.Today.ID + 2).Notifications.Add(n);
                    return;
                }
                // With EndingYear 2023, failure comes once League.Year reaches 2022. Only this
                // instance changes, and nothing is saved.
                if(League.Year + 1 >= EndingYear)
                {
                    //challenge failed
                    Success = false;
                    Expired = true;
                    //send notif
                    Notification n = new Notification(51, "", "", "Dismiss", NotifType.Alert);
                    League.DayList.First(x => x.ID == League.Today.ID + 2).Notifications.Add(n);
                }
            }
        }
        public string GetDescription()
        {
            // EndingYear 2023 reads as the 2022/2023 season.
            if (Type == ChallengeType.Cup) { return "Win the cup with " + Team.CityName + " before the end of the " + (EndingYear-1) + "/" + EndingYear + " season"; }
            return "";
        }
        public string GetTitle()
        {
            if (Type == ChallengeType.Cup) { return Team.City + " Cup Challenge"; }
            return "";
        }
        public override string ToString()
        {
            // Cup, team 7 and three years give "Cup73", so challenges sharing type, team and span
            // share a key.
            return Type + TeamId.ToString() + (EndingYear - StartingYear).ToString();
        }
    }
}
