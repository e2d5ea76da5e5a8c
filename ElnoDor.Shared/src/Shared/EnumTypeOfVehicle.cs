/*
 * Byte-backed vehicle categories numbered from zero: Any is first and Gebrauchtfahrzeug is six.
 */
namespace SolroNex.Shared
{
    public enum EnumTypeOfVehicle : byte
    {
        Any,
        Jahreswagen,
        Oldtimer,
        Vorführfahrzeug,
        Neu,
        Tageszulassung,
        Gebrauchtfahrzeug,
    }
}
