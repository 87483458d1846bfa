/*
 * Contract for a clickable element that exposes its Text.
 */
using Xamarin.Forms;

namespace LANTALIO.Control
{
    public interface IOnClick
    {
        string Text { get; set; }
    }
}
