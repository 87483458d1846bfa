/*
 * A DarkTheme whose content background is pure black instead of near-black.
 */
using Xamarin.Forms;
namespace LANTALIO.Visual
{
	public class DeepDark:DarkTheme 
	{
		public DeepDark (bool isSmall):base(isSmall)
		{
			ContentColor = Color.FromRgb (0, 0, 0);
		}
	}
}
