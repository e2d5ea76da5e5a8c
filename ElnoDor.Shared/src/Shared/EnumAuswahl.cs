/*
 * Three-way selection whose first member, Any, is zero and is the default.
 */
namespace SolroNex.Shared
{
    public enum EnumAuswahl
    {
        Any,
        nurAnzeigen,
        nichtAnzeigen,
    }
}
