/*
 * Byte-backed fuel types with Any at zero, so an uninitialised field equals Any.
 */
namespace SolroNex.Shared
{
    public enum EnumFuelType : byte
    {
        Any,
        Andere,
        Benzin,
        Diesel,
        Elektro,
        Ethanol,
        Hybrid_BenzinElektro,
        Hybrid_DieselElektro,
        Gas,
        Autogas,
        Erdgas,
        Wasserstoff
    }
}
