using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Borderless entry used inside TextField; the Android head draws it without the underline.
    /// </summary>
    public class CustomEntry : Entry
    {
    }
}
