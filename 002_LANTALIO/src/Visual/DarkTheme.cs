/*
 * Defines the dark palette: the base Theme constructor first picks text sizes and brand colors
 * from isSmall, then this constructor gives the dark color overrides fixed RGB values and marks
 * the theme as dark. Subclasses such as DeepDark run this constructor first and can then replace
 * single colors.
 */
using Xamarin.Forms;
namespace LANTALIO.Visual
{
	public class DarkTheme:Theme 
	{
		#region implemented abstract members of Theme
		public override Color ContentColor { get ; set ; }
		public override Color TextColor { get ; set ; }
		public override Color ShadeTextColor { get ; set ; }
		public override Color EdgeColor { get ; set ; }
		public override Color SelectedTabIcon { get ; set ; }
		public override Color UnselectedTabIcon { get ; set ; }
		public override Color CalendarInsideActive { get ; set ; }
		public override Color CalendarOutsideActive { get ; set ; }
		public override Color RowColor { get; set ; }
		public override Color AlternateRowColor { get; set ; }
		public override Color ChipBackgroundColor { get; set ; }
		public override Color BorderColor { get; set ; }
		public override Color ListTextColor { get; set ; }
		public override Color CalendarLight { get; set; }
		public override Color CalendarMedium { get; set; }
		public override Color CalendarDark { get; set; }
		public override Color LineupColor { get; set; }
		public override Color MainTextColor { get; set; }
		public override Color ItemColor { get; set; }
		public override Color SeparatorColor { get; set; }
		public override Color BinaryColor { get; set; }
		public override Color DrawerSelectedColor { get; set; }
		public override Color DisabledColor { get; set; }
		public override Color LightTextColor { get; set; }
		public override Color SimulationBottomSheetColor { get; set; }
		public override Color PercentBarColor { get; set; }
		#endregion
		/// <summary>
		/// The base constructor runs before this body, so text sizes and brand colors are already
		/// set here, and the IsDarkTheme flag it cleared can be raised at the end.
		/// </summary>
		public DarkTheme (bool isSmall):base(isSmall)
		{
			MainTextColor= Color.FromRgb (255,255,255);
			ItemColor = Color.FromRgb (30, 32, 34);
			// The content background is near-black (1,1,1) rather than pure black; BinaryColor
			// below holds the pure black value.
			ContentColor = Color.FromRgb (1, 1, 1);
			SeparatorColor = Color.FromRgb (47, 47, 50);
			BinaryColor = Color.FromRgb (0, 0, 0);
			LightTextColor = Color.FromRgb (121,121,127);
			ChipBackgroundColor = Color.FromRgb (57, 57, 61);
			DrawerSelectedColor = Color.FromRgb (66, 66, 66);
			SimulationBottomSheetColor = Color.FromRgb (16, 16, 16);
			PercentBarColor = Color.FromRgb (25, 27, 29);
			TextColor = Color.FromRgb (255,255,255);
			EdgeColor = Color.FromRgb(41,41,41);
			ShadeTextColor = Color.FromRgb (150, 150, 150);
			CalendarInsideActive = Color.FromRgb (224, 224, 224);
			CalendarOutsideActive = Color.FromRgb (255, 255, 255);
			LineupColor = Color.FromRgb (255, 255, 255);
			RowColor = Color.FromRgb (46, 47, 47);
			AlternateRowColor = Color.FromRgb (35, 36, 36);
			BorderColor = Color.FromRgb (214, 216, 218);
			ListTextColor = Color.FromRgb(224,224,224);
			// CalendarMedium, CalendarDark and DisabledColor below all share (24,24,24), so in
			// this theme the three look the same.
			CalendarLight = Color.FromRgb (30, 32, 34);
			CalendarMedium = Color.FromRgb (24, 24, 24);
			CalendarDark = Color.FromRgb (24, 24, 24);
			DisabledColor = Color.FromRgb (24, 24, 24);
			// Set last so it overrides the false value written by the Theme constructor; code
			// reading IsDarkTheme sees true for this theme and for DeepDark.
			IsDarkTheme=true;
		}
	}
}
