/*
 * Contract for a screen taking controller input: A and X buttons, left stick axes and pad
 * positions.
 */
namespace LANTALIO.Control
{
    public interface IGameControllerArray
    {
        GameControllerArray GameControllerArray { get; set; }
        void ButtonA();
        void ButtonX();
        void LeftJoyStick(float x, float y);
        void Pad(int position);
    }
}
