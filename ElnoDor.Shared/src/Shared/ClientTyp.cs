/*
 * Client tiers with fixed integer codes; there are no members for 3 or 6.
 */
namespace SolroNex.Shared
{
    public enum ClientTyp
    {
        Professional = 0,
        Standard = 1,
        Privat = 2,
        Silber = 4,
        Gold = 5,
        Individuell = 7,
    }
}
