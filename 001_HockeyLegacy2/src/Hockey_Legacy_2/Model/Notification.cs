/*
 * Holds a one- or two-button prompt and, when the matching League.GameConfig switch is on, shows
 * it on the console, pauses the simulation and turns the typed choice into a result. Show prints
 * the message and numbered buttons, reads a number and passes it to Action, which returns true
 * only for 0. Choice 1 restarts League.Sim with League.LastSimID.
 */
using System;
using System.Linq;

namespace Hockey_Legacy_2.Model
{
    public class Notification
    {
        public string Message { get; set; }
        public bool OneButton { get; set; }
        public string[] ButtonMessage { get; set; }
        /// <summary>
        /// Private, so only the constructors set it. Show uses it to decide which config switch
        /// applies.
        /// </summary>
        private NotifType Type { get; set; }
        public int ID { get; set; }
        /// <summary>
        /// Stays -1 unless the six-argument constructor supplies a day.
        /// </summary>
        public int DayId { get; set; }
        public Team Team { get; set; }

        /// <summary>
        /// One-button form: ButtonMessage has a single entry, so Show lists only choice 0.
        /// </summary>
        public Notification(int id, string message, string btnAccept, NotifType nt)
        {
            ID = id;
            OneButton = true;
            Message = message;
            ButtonMessage = new string[] { btnAccept };
            Type = nt;
            DayId = -1;
        }
        public Notification(int id, string message, string btnAccept, string btnDecline, NotifType nt)
        {
            ID = id;
            OneButton = false;
            Message = message;
            ButtonMessage = new string[] { btnAccept, btnDecline };
            Type = nt;
            DayId = -1;
        }
        public Notification(int id, string message, string btnAccept, string btnDecline, NotifType nt, int dayId)
        {
            ID = id;
            OneButton = false;
            Message = message;
            ButtonMessage = new string[] { btnAccept, btnDecline };
            Type = nt;
            DayId = dayId;
        }
        public bool Show()
        {
            // && binds tighter than ||. The prompt appears either for Alert notifications with
            // Notification enabled, or for Trade notifications with TradeAlert enabled.
            if (League.GameConfig.Notification && Type == NotifType.Alert || League.GameConfig.TradeAlert && Type == NotifType.Trade)
            {
                // Set before prompting, so the simulation halts whenever a prompt is shown,
                // whichever button is then picked.
                League.SimStop = true;
                Console.WriteLine("====NOTIFICATION====");
                Console.WriteLine(Message);
                for (int i = 0; i < ButtonMessage.Count(); i++)
                {
                    Console.Write(i + ": " + ButtonMessage[i] + "\t");
                }
                // A null line gives 0, which counts as accept. Non-numeric
                // input is read again.
                string line = Console.ReadLine();
                int btn = 0;
                while (line != null && !int.TryParse(line, out btn))
                {
                    line = Console.ReadLine();
                }
                return Action(btn);
            }
            return false;
        }
        /// <summary>
        /// Returns true only for 0, the first button. Choice 1 re-runs the simulation from
        /// League.LastSimID and returns false, as does any other number, including ones beyond the
        /// listed buttons.
        /// </summary>
        public bool Action(int btn)
        {
            switch (btn)
            {
                case 1:
                    League.Sim(League.LastSimID);
                    return false;
                case 0:
                    return true;
                default:
                    return false;
            }
        }
    }
}
