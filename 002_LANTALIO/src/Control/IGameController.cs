/*
 * Contract for an element that a game controller can focus, leave and activate with the A button.
 */
namespace LANTALIO.Control
{
    public interface IGameController
    {
        bool _GCSelected { get; set; }
        bool GCSelected { get; set; }
        bool GCIsSelectable { get; set; }
        void GCOnSelect();
        void GCOnUnselect();
        void GCButtonA();
    }
}
