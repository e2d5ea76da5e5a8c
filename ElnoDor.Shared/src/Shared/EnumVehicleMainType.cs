/*
 * Byte-backed main vehicle classes, with Any at zero and Auflieger at twelve;
 * EnumVehicleMainTypeTranslator maps each member to its own display string.
 */
namespace SolroNex.Shared
{
    public enum EnumVehicleMainType : byte
    {
        Any,
        Pkw,
        Anhänger,
        Busse,
        Motorräder,
        LkwÜber7_5t,
        TransporterUndLkwBis7_5t,
        Sattelzugmaschinen,
        Wohnmobile,
        Baumaschinen,
        Agrarfahrzeuge,
        Stapler,
        Auflieger,
    }
}
