using System;
using HLMCore.Model;
using Hockey_Legacy_2.Enumerable;

namespace Hockey_Legacy_2.Model
{
	/// <summary>
	/// Coach stats
	/// </summary>
	[Serializable]
	public class CoachStats
	{
		/// <summary>
		/// Gets or sets the season.
		/// </summary>
		/// <value>The season.</value>
		public string Season { get; set; }

		/// <summary>
		/// Gets or sets the win.
		/// </summary>
		/// <value>The win.</value>
		public int Win { get; set; }

		/// <summary>
		/// Gets or sets the loss.
		/// </summary>
		/// <value>The loss.</value>
		public int Loss { get; set; }

		/// <summary>
		/// Gets or sets the otl.
		/// </summary>
		/// <value>The otl.</value>
		public int OTL { get; set; }

		/// <summary>
		/// Gets or sets the game played.
		/// </summary>
		/// <value>The game played.</value>
		public int GamePlayed { get; set; }

		/// <summary>
		/// Gets the points.
		/// </summary>
		/// <value>The points.</value>
		public int Points { get { return ((2 * Win) + (OTL)); } }

		/// <summary>
		/// Gets or sets the result.
		/// </summary>
		/// <value>The result.</value>
		public TeamResult Result { get; set; }

		/// <summary>
		/// Gets or sets the type of the stat.
		/// </summary>
		/// <value>The type of the stat.</value>
		public HLMCore.Model.StatType StatType { get; set; }

		/// <summary>
		/// Gets or sets the year.
		/// </summary>
		/// <value>The year.</value>
		public int Year { get; set; }

		/// <summary>
		/// Gets or sets the role.
		/// </summary>
		/// <value>The role.</value>
		public HLMCore.Model.CoachingRole Role { get; set; }

		/// <summary>
		/// Gets or sets the team identifier.
		/// </summary>
		/// <value>The team identifier.</value>
		public int TeamId { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="CoachStats"/> class.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="teamId">The team identifier.</param>
		/// <param name="role">The role.</param>
		public CoachStats(HLMCore.Model.StatType type, int teamId, HLMCore.Model.CoachingRole role)
		{
			this.TeamId = teamId;
			this.Role = role;
			this.StatType = type;
			this.Year = League.Year;
			// Season text is "Y/Y+1", built from the league year at creation, the same form as
			// trophy history.
			this.Season = League.Year.ToString() + "/" + (League.Year + 1).ToString();
			this.GamePlayed = 0;
			this.Win = 0;
			this.Loss = 0;
			this.OTL = 0;
			// Counters start at zero and the result starts unset, to be filled in as the season is
			// played.
			this.Result = TeamResult.Null;
		}
	}
}
