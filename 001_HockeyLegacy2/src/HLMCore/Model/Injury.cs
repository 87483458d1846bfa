/*
 * Models a player injury whose type and length are rolled when the object is built. The
 * constructor draws a random type from the shared League.Generator, then turns that type plus a
 * severity value into a day count, and last builds a text phrase from the type. Afterwards,
 * callers compare whole days elapsed since Date against Recovery to decide whether the injury has
 * healed. Recovery can also be formatted as a long or a short duration label. Both random draws in
 * this class go through League.Generator, so the injuries produced follow that generator's state.
 */
using Hockey_Legacy_2.Enumerable;
using Hockey_Legacy_2.Model;
using System;
using System.Linq;

namespace HLMCore.Model
{
    [Serializable]
    public class Injury
    {
        /// <summary>
        /// Picked at random in the constructor. RecoveryTime and GetDescription both branch on it,
        /// and a value matched by none of their branches gets the 5–10 day default and the
        /// undisclosed-injury text.
        /// </summary>
        public InjuryType InjuryType { get; set; }
        /// <summary>
        /// Length of the injury in days, compared against whole elapsed days in IsRecovered.
        /// RecoveryTime keeps it at 3 or more, though the public setter does not.
        /// </summary>
        public int Recovery { get; set; }
        /// <summary>
        /// Day the injury started; all elapsed time is measured from here.
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// Stored as given by the caller; nothing in this class reads it.
        /// </summary>
        public int RatingPenalty { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Severity that scales the rolled recovery: Low halves it, High multiplies it by 1.5, and
        /// any other value leaves it as rolled.
        /// </summary>
        public Motivation Gravity { get; set; }

        public Injury(DateTime date, int penalty, Motivation gravity)
        {
            // Next(0, 30) yields 0 through 29, which is cast straight to the enum, so the injury
            // picked depends on the enum's underlying values.
            InjuryType = (InjuryType)League.Generator.Next(0, 30);
            Gravity = gravity;
            // Gravity is assigned first because RecoveryTime reads it along with InjuryType;
            // moving this call above either assignment would roll the length from default values.
            Recovery = RecoveryTime();

            Date = date;
            RatingPenalty = penalty;

            // Built from InjuryType at creation only, so the text does not follow later changes to
            // InjuryType.
            Description = GetDescription();
        }

        /// <summary>
        /// Returns the whole days elapsed since Date minus one, floored at zero. Four full days
        /// after Date gives 3, and a today earlier than Date gives 0. TimeSpan.Days truncates, so
        /// partial days are dropped.
        /// </summary>
        public int GetTimeLeft(DateTime today)
        {
            int result = (today - Date).Days;

            return Math.Max(0, result - 1);
        }

        /// <summary>
        /// Both sides carry a minus one, so this turns true once at least Recovery whole days have
        /// passed. With Recovery 5, four elapsed days give 3 &gt;= 4 (false) and five give 4 &gt;=
        /// 4 (true). A Recovery of 1 or less is true at once, because the left side is never below
        /// 0.
        /// </summary>
        public bool IsRecovered(DateTime today)
        {
            return GetTimeLeft(today) >= Recovery - 1;
        }

        /// <summary>
        /// Rounds Recovery into coarse labels. The buckets are checked in ascending order, so the
        /// first upper bound met wins; for example, 12 days passes 10 and reads "2 weeks".
        /// </summary>
        public string GetRecoveryTimeString()
        {
            if (Recovery <= 5)
            {
                return Recovery.ToString() + " days";
            }
            else if (Recovery <= 10)
            {
                return "1 week";
            }
            else if (Recovery <= 17)
            {
                return "2 weeks";
            }
            else if (Recovery <= 25)
            {
                return "3 weeks";
            }
            else if (Recovery <= 31)
            {
                return "1 month";
            }

            // Above 31 days this uses integer division plus one: 45 gives 45/30+1 = 2 months, and
            // 60 gives 3 months.
            return (Recovery / 30 + 1).ToString() + " months";
        }

        /// <summary>
        /// Uses the same day buckets as GetRecoveryTimeString, with single-letter units.
        /// </summary>
        public string GetRecoveryTimeShortString()
        {
            if (Recovery <= 5)
            {
                return Recovery.ToString() + "d";
            }
            else if (Recovery <= 10)
            {
                return "1w";
            }
            else if (Recovery <= 17)
            {
                return "2w";
            }
            else if (Recovery <= 25)
            {
                return "3w";
            }
            else if (Recovery <= 31)
            {
                return "1m";
            }

            // Unlike the long form, this adds no one. So 45 days reads "1m" here but "2 months"
            // there, and 32 to 59 days all show "1m".
            return (Recovery / 30).ToString() + "m";
        }

        /// <summary>
        /// Rolls a day count for the current InjuryType and Gravity. Each type sets an inclusive
        /// min–max range, the roll is scaled by the severity factor, and the result is floored at 3
        /// days.
        /// </summary>
        private int RecoveryTime()
        {
            // Defaults kept for any InjuryType the chain below does not match.
            int min = 5;
            int max = 10;

            if (InjuryType == InjuryType.Abdominal)
            {
                min = 5;
                max = 10;
            }
            else if (InjuryType == InjuryType.Achilles)
            {
                min = 30;
                max = 75;
            }
            else if (InjuryType == InjuryType.Ankle)
            {
                min = 10;
                max = 20;
            }
            else if (InjuryType == InjuryType.Arm)
            {
                min = 7;
                max = 14;
            }
            else if (InjuryType == InjuryType.Back)
            {
                min = 21;
                max = 45;
            }
            else if (InjuryType == InjuryType.Collarbone)
            {
                min = 30;
                max = 90;
            }
            else if (InjuryType == InjuryType.Concussion)
            {
                min = 7;
                max = 30;
            }
            else if (InjuryType == InjuryType.Eye)
            {
                min = 10;
                max = 20;
            }
            else if (InjuryType == InjuryType.Face)
            {
                min = 5;
                max = 10;
            }
            else if (InjuryType == InjuryType.Finger)
            {
                min = 5;
                max = 10;
            }
            else if (InjuryType == InjuryType.Flu)
            {
                min = 2;
                max = 4;
            }
            else if (InjuryType == InjuryType.Foot)
            {
                min = 7;
                max = 14;
            }
            else if (InjuryType == InjuryType.Groin)
            {
                min = 5;
                max = 10;
            }
            else if (InjuryType == InjuryType.Hamstring)
            {
                min = 5;
                max = 10;
            }
            else if (InjuryType == InjuryType.Hand)
            {
                min = 7;
                max = 14;
            }
            else if (InjuryType == InjuryType.Head)
            {
                min = 14;
                max = 30;
            }
            else if (InjuryType == InjuryType.Hip)
            {
                min = 5;
                max = 10;
            }
            else if (InjuryType == InjuryType.Illness)
            {
                min = 2;
                max = 4;
            }
            else if (InjuryType == InjuryType.Jaw)
            {
                min = 7;
                max = 14;
            }
            else if (InjuryType == InjuryType.Knee)
            {
                min = 30;
                max = 90;
            }
            else if (InjuryType == InjuryType.Leg)
            {
                min = 10;
                max = 20;
            }
            else if (InjuryType == InjuryType.LowerBody)
            {
                min = 7;
                max = 14;
            }
            else if (InjuryType == InjuryType.Neck)
            {
                min = 14;
                max = 21;
            }
            else if (InjuryType == InjuryType.Oblique)
            {
                min = 5;
                max = 10;
            }
            else if (InjuryType == InjuryType.Pectoral)
            {
                min = 30;
                max = 90;
            }
            else if (InjuryType == InjuryType.Ribs)
            {
                min = 14;
                max = 30;
            }
            else if (InjuryType == InjuryType.Shoulder)
            {
                min = 14;
                max = 28;
            }
            else if (InjuryType == InjuryType.Thumb)
            {
                min = 14;
                max = 21;
            }
            else if (InjuryType == InjuryType.UpperBody)
            {
                min = 7;
                max = 14;
            }
            else if (InjuryType == InjuryType.Wrist)
            {
                min = 10;
                max = 21;
            }

            // Factor used for any Motivation other than Low or High.
            float gravity = 1.0f;

            if (Gravity == Motivation.Low)
            {
                gravity = 0.5f;
            }
            else if (Gravity == Motivation.High)
            {
                gravity = 1.5f;
            }

            // Next's upper bound is exclusive, hence max + 1. Convert.ToInt32 on a float rounds to
            // nearest with ties to even. A Flu roll of 3 at Low gives 1.5, which rounds to 2, and
            // the floor then lifts it to 3; a Knee roll of 90 at High gives 135.
            return Math.Max(Convert.ToInt32(League.Generator.Next(min, max + 1) * gravity), 3);
        }

        /// <summary>
        /// Maps InjuryType to a verb phrase with no subject, starting with "suffers from" or "has".
        /// </summary>
        private string GetDescription()
        {
            // Kept for any InjuryType the chain below does not match.
            string s = "suffers from an undisclosed injury";

            if (InjuryType == InjuryType.Abdominal)
            {
                s = "suffers from an abdominal injury";
            }
            else if (InjuryType == InjuryType.Achilles)
            {
                s = "suffers from an achilles tendon rupture";
            }
            else if (InjuryType == InjuryType.Ankle)
            {
                s = "suffers from an ankle sprain";
            }
            else if (InjuryType == InjuryType.Arm)
            {
                s = "suffers from an arm injury";
            }
            else if (InjuryType == InjuryType.Back)
            {
                s = "suffers from a back injury";
            }
            else if (InjuryType == InjuryType.Collarbone)
            {
                s = "suffers from a broken collarbone";
            }
            else if (InjuryType == InjuryType.Concussion)
            {
                s = "suffers from a concussion";
            }
            else if (InjuryType == InjuryType.Eye)
            {
                s = "suffers from an eye injury";
            }
            else if (InjuryType == InjuryType.Face)
            {
                s = "suffers from a facial fracture";
            }
            else if (InjuryType == InjuryType.Finger)
            {
                s = "suffers from a fractured finger";
            }
            else if (InjuryType == InjuryType.Flu)
            {
                s = "has the flu";
            }
            else if (InjuryType == InjuryType.Foot)
            {
                s = "suffers from a fractured foot";
            }
            else if (InjuryType == InjuryType.Groin)
            {
                s = "suffers from a groin strain";
            }
            else if (InjuryType == InjuryType.Hamstring)
            {
                s = "suffers from an hamstring strain";
            }
            else if (InjuryType == InjuryType.Hand)
            {
                s = "suffers from a fractued hand";
            }
            else if (InjuryType == InjuryType.Head)
            {
                s = "suffers from an head injury";
            }
            else if (InjuryType == InjuryType.Hip)
            {
                s = "suffers from a hip injury";
            }
            else if (InjuryType == InjuryType.Illness)
            {
                s = "has an illness";
            }
            else if (InjuryType == InjuryType.Jaw)
            {
                s = "suffers from a fractued jaw";
            }
            else if (InjuryType == InjuryType.Knee)
            {
                s = "suffers from a knee injury";
            }
            else if (InjuryType == InjuryType.Leg)
            {
                s = "suffers from a fractured leg";
            }
            else if (InjuryType == InjuryType.LowerBody)
            {
                s = "suffers from a lower body injury";
            }
            else if (InjuryType == InjuryType.Neck)
            {
                s = "suffers from a neck injury";
            }
            else if (InjuryType == InjuryType.Oblique)
            {
                s = "suffers from an oblique strain";
            }
            else if (InjuryType == InjuryType.Pectoral)
            {
                s = "suffers from a pectoral injury";
            }
            else if (InjuryType == InjuryType.Ribs)
            {
                s = "suffers from a broken ribs";
            }
            else if (InjuryType == InjuryType.Shoulder)
            {
                s = "suffers from a shoulder injury";
            }
            else if (InjuryType == InjuryType.Thumb)
            {
                s = "suffers from a broken thumb";
            }
            else if (InjuryType == InjuryType.UpperBody)
            {
                s = "suffers from an upper body injury";
            }
            else if (InjuryType == InjuryType.Wrist)
            {
                s = "suffers from a broken wrist";
            }

            return s;
        }
    }
}
