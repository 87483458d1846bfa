using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Lightweight image for list rows; the Android head loads Source (a drawable name or a URI)
    /// and hides the image while Source is empty.
    /// </summary>
    public class ListImage : Xamarin.Forms.View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(ListImage), "");

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }
}
