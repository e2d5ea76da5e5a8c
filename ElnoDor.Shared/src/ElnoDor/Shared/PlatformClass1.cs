namespace ElnoDor.Shared
{
    /// <summary>
    /// Holds no state, and its constructor does nothing.
    /// </summary>
    public class PlatformClass1
    {
        public PlatformClass1()
        {
        }
    }
}
