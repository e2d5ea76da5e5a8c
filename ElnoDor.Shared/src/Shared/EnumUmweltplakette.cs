/*
 * Short-backed sticker values; EnumUmweltplaketteTranslator translates every name except Any from
 * its German text.
 */
namespace SolroNex.Shared
{
    public enum EnumUmweltplakette : short
    {
        Any,
        Keine,
        Rot,
        Gelb,
        Grün,
    }
}
