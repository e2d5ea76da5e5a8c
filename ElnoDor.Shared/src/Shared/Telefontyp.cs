namespace SolroNex.Shared
{
    /// <summary>
    /// Phone number kind; Telefon is zero and therefore the default.
    /// </summary>
    public enum Telefontyp
    {
        Telefon,
        Fax
    }
}
