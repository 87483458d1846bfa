/*
 * Callback contract for objects that must react when the current team changes.
 */
using LANTALIO.Control;
using Xamarin.Forms;

namespace LANTALIO.Control
{
    public interface IOnTeamChanged
    {
        void OnTeamChanged();
    }
}
