// Stand-in for Colore's mouse GridLed enum: each value is the LED's place on a 9 x 7 mouse grid, row << 8 | column.
namespace Corale.Colore.Razer.Mouse
{
    public enum GridLed
    {
        ScrollWheel = 0x0203,
        Logo = 0x0703,
        LeftSide1 = 0x0100,
        LeftSide2 = 0x0200,
        LeftSide3 = 0x0300,
        LeftSide4 = 0x0400,
        LeftSide5 = 0x0500,
        LeftSide6 = 0x0600,
        LeftSide7 = 0x0700,
        RightSide1 = 0x0106,
        RightSide2 = 0x0206,
        RightSide3 = 0x0306,
        RightSide4 = 0x0406,
        RightSide5 = 0x0506,
        RightSide6 = 0x0606,
        RightSide7 = 0x0706
    }
}
