// Stand-in for Colore's mouse CustomGrid effect: one colour per place on the 9 x 7 mouse grid.
using System;
using Corale.Colore.Core;

namespace Corale.Colore.Razer.Mouse.Effects
{
    public sealed class CustomGrid
    {
        private const int Rows = 9;
        private const int Columns = 7;

        private readonly Color[] colors;

        private CustomGrid(Color[] colors)
        {
            this.colors = colors;
        }

        public Color this[GridLed led]
        {
            get { return colors[Index(led)]; }
            set { colors[Index(led)] = value; }
        }

        public static CustomGrid Create() => new CustomGrid(new Color[Rows * Columns]);

        public void Set(Color color)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = color;
            }
        }

        internal CustomGrid Clone() => new CustomGrid((Color[])colors.Clone());

        private static int Index(GridLed led)
        {
            int row = (int)led >> 8;
            int column = (int)led & 0xFF;
            if ((int)led < 0 || row >= Rows || column >= Columns)
            {
                throw new ArgumentOutOfRangeException(nameof(led), "No mouse LED " + led + ".");
            }
            return row * Columns + column;
        }
    }
}
