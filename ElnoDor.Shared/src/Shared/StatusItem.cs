namespace SolroNex.Shared
{
    /// <summary>
    /// Status of an item; Aktiv is zero and therefore the default.
    /// </summary>
    public enum StatusItem
    {
        Aktiv,
        Inaktiv
    }
}
