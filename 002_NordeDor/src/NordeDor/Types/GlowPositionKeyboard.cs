namespace NordeDor.Types
{
    /// <summary>
    /// A place on the keyboard's grid.
    /// </summary>
    public struct GlowPositionKeyboard
    {
        public GlowPositionKeyboard(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; }

        public int Column { get; }
    }
}
