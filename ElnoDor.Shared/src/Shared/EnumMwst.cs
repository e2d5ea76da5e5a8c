namespace SolroNex.Shared
{
    /// <summary>
    /// Zero is Any.
    /// </summary>
    public enum EnumMwst : byte
    {
        Any,
        VATIncluded,
        VATNotIncluded
    }
}
