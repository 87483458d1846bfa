/*
 * Abstract base for the color themes: it holds the values every theme shares (three brand colors,
 * white primary text and a six-step text size scale) and declares each palette color abstract, so
 * LightTheme and DarkTheme must supply it. The constructor picks one of two size scales from
 * isSmall and starts every theme as light.
 */
using Xamarin.Forms;
namespace LANTALIO.Visual
{
	public abstract class Theme
	{
		public double VerySmallTextSize { get; set;}
		public double SmallTextSize { get; set; }
		public double TextSize { get; set; }
		public double BigTextSize { get; set; }
		public double VeryBigTextSize { get; set; }
		public double GiganticTextSize { get; set; }

		/// <summary>
		/// HLMRed, HLMBlue and HLMWhite are not abstract, so every theme shares the values assigned
		/// in the constructor unless a subclass changes them.
		/// </summary>
		public Color HLMRed { get; set; }
		public Color HLMBlue { get;set;}
		public Color HLMWhite { get; set; }
		public abstract Color ContentColor { get; set; }
		public abstract Color TextColor { get; set; }
		public abstract Color LightTextColor { get; set; }
		public abstract Color DisabledColor { get; set; }
		public abstract Color EdgeColor { get; set; }
		public abstract Color ShadeTextColor { get; set; }
		public Color PrimaryTextColor { get; set; }
		public abstract Color SelectedTabIcon { get; set; }
		public abstract Color UnselectedTabIcon { get; set; }
		public abstract Color CalendarInsideActive { get; set; }
		public abstract Color CalendarOutsideActive { get; set; }
		public bool IsDarkTheme { get; set; }
		public abstract Color MainTextColor { get; set; }
		public abstract Color ItemColor { get; set; }
		public abstract Color SeparatorColor { get; set; }
		public abstract Color BinaryColor { get; set; }
		public abstract Color LineupColor { get; set; }
		public abstract Color RowColor { get; set; }
		public abstract Color AlternateRowColor { get; set; }
		public abstract Color ChipBackgroundColor { get; set; }
		public abstract Color BorderColor { get; set; }
		public abstract Color DrawerSelectedColor { get; set; }
		public abstract Color PercentBarColor { get; set; }
		public abstract Color ListTextColor { get; set; }
		public abstract Color CalendarLight { get; set; }
		public abstract Color CalendarMedium { get; set; }
		public abstract Color CalendarDark { get; set; }
		public abstract Color SimulationBottomSheetColor { get; set; }
		public Theme (bool isSmall)
		{
			// Subclass constructor bodies run after this one, so a dark theme must set the flag
			// back to true in its own body.
			IsDarkTheme = false;
			HLMRed = Color.FromHex ("#c53a3a");
			HLMBlue = Color.FromHex ("#0a2b54");
			HLMWhite = new Color (255, 255,255);
			PrimaryTextColor = Color.White;
			// Each step of the small scale is lower than the regular one, for example TextSize 11
			// against 13 and GiganticTextSize 18 against 25.
			if (isSmall) {
				VerySmallTextSize = 8;
				SmallTextSize = 10;
				TextSize = 11;
				BigTextSize = 13;
				VeryBigTextSize = 15;
				GiganticTextSize = 18;
			} else {
				VerySmallTextSize =10;
				SmallTextSize =12;
				TextSize = 13;
				BigTextSize = 15;
				VeryBigTextSize = 18;
				GiganticTextSize = 25;
			}
		}
	}
}
