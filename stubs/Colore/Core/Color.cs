// Stand-in for Colore's Color: an RGBA colour packed into one uint (R | G<<8 | B<<16 | A<<24).
namespace Corale.Colore.Core
{
    public struct Color
    {
        public static readonly Color Black = new Color(0, 0, 0);
        public static readonly Color Green = new Color(0, 255, 0);
        public static readonly Color Red = new Color(255, 0, 0);
        public static readonly Color Orange = new Color(255, 165, 0);
        public static readonly Color White = new Color(255, 255, 255);
        public static readonly Color Blue = new Color(0, 0, 255);
        public static readonly Color Purple = new Color(128, 0, 128);
        public static readonly Color Yellow = new Color(255, 255, 0);
        public static readonly Color Pink = new Color(255, 192, 203);

        private uint value;

        public Color(byte r, byte g, byte b, byte a = 255)
        {
            value = r | (uint)g << 8 | (uint)b << 16 | (uint)a << 24;
        }

        public Color(double r, double g, double b, double a = 1.0)
            : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a))
        {
        }

        public byte R => (byte)value;

        public byte G => (byte)(value >> 8);

        public byte B => (byte)(value >> 16);

        public byte A => (byte)(value >> 24);

        public uint Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public static bool operator ==(Color left, Color right) => left.value == right.value;

        public static bool operator !=(Color left, Color right) => left.value != right.value;

        public override bool Equals(object obj) => obj is Color other && other.value == value;

        public override int GetHashCode() => (int)value;

        public override string ToString() => R + "," + G + "," + B + "," + A;

        // Clamps a 0..1 channel (NaN counts as 0) and scales it to 0..255, rounding to nearest.
        private static byte ToByte(double channel)
        {
            double clamped = channel > 1.0 ? 1.0 : channel > 0.0 ? channel : 0.0;
            return (byte)System.Math.Round(clamped * 255.0, System.MidpointRounding.AwayFromZero);
        }
    }
}
