using Xamarin.Forms;

namespace LANTALIO.View
{
    /// <summary>
    /// Base cell of the project's lists (Inbox, News, Contract, TradeHistory, DataListView rows).
    /// Rows handle their own taps and colours, so the cell only hosts its View.
    /// </summary>
    public class CustomViewCell : ViewCell
    {
        public CustomViewCell()
        {
        }
    }
}
