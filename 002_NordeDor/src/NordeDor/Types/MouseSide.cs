/*
 * Names the lit areas of a mouse and of a mousepad.
 */
namespace NordeDor.Types
{
    public enum MouseSide
    {
        Left,
        Right,
        Logo,
        Wheel
    }

    public enum MousepadSide
    {
        Left,
        Right
    }
}
