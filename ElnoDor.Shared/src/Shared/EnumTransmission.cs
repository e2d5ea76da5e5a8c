/*
 * Byte-backed transmission kinds: Any is zero, then Automatic, Manual and SemiAutomatic.
 */
namespace SolroNex.Shared
{
    public enum EnumTransmission : byte
    {
        Any,
        Automatic,
        Manual,
        SemiAutomatic
    }
}
