// Stand-in for Colore's mousepad Custom effect: one colour per LED of a 15-LED mousepad.
using Corale.Colore.Core;

namespace Corale.Colore.Razer.Mousepad.Effects
{
    public sealed class Custom
    {
        private const int Count = 15;

        private readonly Color[] colors;

        private Custom(Color[] colors)
        {
            this.colors = colors;
        }

        /// <summary>
        /// An index outside 0 to 14 throws IndexOutOfRangeException from the array here, while
        /// Colore checks the index and throws ArgumentOutOfRangeException.
        /// </summary>
        public Color this[int index]
        {
            get { return colors[index]; }
            set { colors[index] = value; }
        }

        public static Custom Create() => new Custom(new Color[Count]);

        public void Set(Color color)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = color;
            }
        }

        internal Custom Clone() => new Custom((Color[])colors.Clone());
    }
}
