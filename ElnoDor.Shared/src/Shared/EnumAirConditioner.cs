/*
 * Byte-backed air-conditioning choices; Any is zero and is therefore the default value.
 */
namespace SolroNex.Shared
{
    public enum EnumAirConditioner : byte
    {
        Any,
        Klimaanlage,
        Klimaautomatik,
        None
    }
}
