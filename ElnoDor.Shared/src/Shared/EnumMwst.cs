namespace SolroNex.Shared
{
    /// <summary>
    /// Zero is Any; the translator checks for it by casting to byte.
    /// </summary>
    public enum EnumMwst : byte
    {
        Any,
        VATIncluded,
        VATNotIncluded
    }
}
