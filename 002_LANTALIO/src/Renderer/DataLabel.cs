/*
 * A Xamarin label whose text can be read and set through IOnClick.
 */
using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    public class DataLabel : Label, Control.IOnClick
    {
        string Control.IOnClick.Text {
            get => this.Text;
            set => this.Text = value;
        }
    }
}
