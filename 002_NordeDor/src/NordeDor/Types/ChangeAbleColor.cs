/*
 * Holds four settable int channels R, G, B and A, all given to the constructor; no range is
 * checked.
 */
namespace NordeDor.Types
{
    public class ChangeAbleColor
    {
        public ChangeAbleColor(int r, int g, int b, int a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public int R { get; set; }

        public int G { get; set; }

        public int B { get; set; }

        public int A { get; set; }
    }
}
