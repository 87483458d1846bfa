/*
 * Builds inbox messages of three kinds: general messages from given text, trade notices from a
 * TradeOffer2 and signing notices from a player's new contract. Each constructor sets a type,
 * title, sender and content and marks the message New until Open clears it. ArtifactId holds the
 * trade offer's Id or the signed player's ID.
 */
using Hockey_Legacy_2.Model;
using HLMCore.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HLMCore.Model
{
    public class Message
    {
        public EmailType Type { get; set; }
        public string Title { get; set; }
        public string From { get; set; }
        public string ShortContent { get; set; }
        public string Content { get; set; }
        public DateTime DateTime { get; set; }
        public bool New { get; set; }
        public List<string> Actions { get; set; }
        public int ArtifactId { get;  set; }
        public Message(string title, string from, DateTime dateTime, string content, List<string> actions)
        {
            Title = title;
            From = from;
            DateTime = dateTime;
            New = true;
            Actions = actions;
            SetContent(content);
            Type = EmailType.General;
        }
        /// <summary>
        /// A trade counts as major only when the offer's highest-value player exists and has a
        /// Value of 700 or more. A null result or a lower value makes it a minor trade.
        /// </summary>
        public Message(TradeOffer2 offer, DateTime date)
        {
            DateTime = date;
            ArtifactId = offer.Id;
            var value = offer.GetMaxValuePlayer();
            if(value != null && value.Value >= 700)
            {
                Type = EmailType.MajorTrade;
                var team1 = value.TeamID == offer.One.ID;
                // The city shown is offer.One's when the player's TeamID matches One.ID; otherwise
                // it is offer.Two's.
                Title = $"{value.FirstName} {value.LastName} traded to {(team1 ? offer.One.City : offer.Two.City)}";
            }
            else
            {
                Type = EmailType.MinorTrade;
                Title = $"Trade between {offer.One.City} and {offer.Two.City}";
            }
            
            From = "HLM Trade Registry";
            New = true;
            var content = $"The league has approved a trade between {offer.One.City} and {offer.Two.City} on {date.ToLongDateString()}" +
                $"{NewLine()}{NewLine()}Here are the details: ";
            SetContent(content);
        }

        /// <summary>
        /// Uses the same 700 value threshold as trades. The title says "year" only for a contract
        /// length of exactly 1.
        /// </summary>
        public Message(Player playerWithNewContract, Team newTeam, DateTime date)
        {
            DateTime = date;
            ArtifactId = playerWithNewContract.ID;
            if (playerWithNewContract.Value >= 700)
            {
                Type = EmailType.MajorSigning;
                Title = $"{playerWithNewContract.ShortFirstName }{playerWithNewContract.LastName} signs with {newTeam.City} for {playerWithNewContract.Contract.Lenght} {(playerWithNewContract.Contract.Lenght == 1 ? "year" : "years")}";
            }
            else
            {
                Type = EmailType.MinorSigning;
                Title = $"{newTeam.City} agree to terms with {playerWithNewContract.ShortFirstName }{playerWithNewContract.LastName}";
            }
           
            From = "HLM Contract Registry";
            New = true;
            var content = $"{newTeam.City} has agreed to terms with {playerWithNewContract.FirstName} {playerWithNewContract.LastName} for {playerWithNewContract.Contract.Lenght}x{Conv.ToString(playerWithNewContract.Contract.Salary)}";
            SetContent(content);
        }

        /// <summary>
        /// Math.Min keeps Substring in range. A 120-character text keeps its first 50 characters,
        /// while a 30-character text stays whole; " ..." is appended in both cases.
        /// </summary>
        private void SetContent(string content)
        {
            ShortContent = content.Substring(0, Math.Min(50,content.Length)) + " ...";
            Content = content;
        }
        public void Open()
        {
            New = false;
        }
        private string NewLine()
        {
            return Environment.NewLine;
        }
    }

}
