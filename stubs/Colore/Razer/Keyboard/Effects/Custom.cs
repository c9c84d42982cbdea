// Stand-in for Colore's keyboard Custom effect: one colour per place on the 6 x 22 keyboard grid.
using System;
using Corale.Colore.Core;

namespace Corale.Colore.Razer.Keyboard.Effects
{
    public sealed class Custom
    {
        public const int Rows = 6;
        public const int Columns = 22;

        private readonly Color[] colors;

        private Custom(Color[] colors)
        {
            this.colors = colors;
        }

        public Color this[Key key]
        {
            get { return this[(int)key >> 8, (int)key & 0xFF]; }
            set { this[(int)key >> 8, (int)key & 0xFF] = value; }
        }

        public Color this[int row, int column]
        {
            get { return colors[Index(row, column)]; }
            set { colors[Index(row, column)] = value; }
        }

        public static Custom Create() => new Custom(new Color[Rows * Columns]);

        public void Set(Color color)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = color;
            }
        }

        internal Custom Clone() => new Custom((Color[])colors.Clone());

        private static int Index(int row, int column)
        {
            if (row < 0 || row >= Rows || column < 0 || column >= Columns)
            {
                throw new ArgumentOutOfRangeException(nameof(row), "No key at row " + row + ", column " + column + ".");
            }
            return row * Columns + column;
        }
    }
}
