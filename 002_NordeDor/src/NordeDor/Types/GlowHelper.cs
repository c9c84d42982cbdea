namespace NordeDor.Types
{
    /// <summary>
    /// Elements of a glow that are not keys or sides: the headset, or every device at once.
    /// </summary>
    public enum GlowHelper
    {
        Headset,
        All
    }
}
