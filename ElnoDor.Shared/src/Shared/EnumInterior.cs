/*
 * Byte-backed interior choices; Any is last (6), so zero is Vollleder.
 */
namespace SolroNex.Shared
{
    public enum EnumInterior : byte
    { 
        Vollleder,
        Alcantara,
        Teilleder,
        Stoff,
        Velours,
        Andere,
        Any
    }
}
