using Xamarin.Forms;

namespace LANTALIO.Renderer
{
    /// <summary>
    /// Label of a DataListView cell. It is passed to the row's Press and LongPress handlers, which
    /// read the row key (column 0) through IOnClick.Text.
    /// </summary>
    public class ListLabel : Label, Control.IOnClick
    {
        string Control.IOnClick.Text
        {
            get => this.Text;
            set => this.Text = value;
        }
    }
}
