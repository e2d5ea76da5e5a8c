/*
 * Byte-backed seller kinds: Any is zero, then Dealer, Private and Commercial.
 */
namespace SolroNex.Shared
{
    public enum EnumSellerType : byte
    {
        Any,
        Dealer,
        Private,
        Commercial
    }
}
