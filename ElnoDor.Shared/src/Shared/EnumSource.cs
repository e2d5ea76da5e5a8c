/*
 * Byte-backed source choices; Any is zero, and the others follow at 1–4.
 */
namespace SolroNex.Shared
{
    public enum EnumSource : byte
    {
        Any,
        Mobile,
        Autoscout24,
        Kleinanzeigen,
        willhaben_at
    }
}
