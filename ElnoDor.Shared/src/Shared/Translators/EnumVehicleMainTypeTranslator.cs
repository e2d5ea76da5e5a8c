/*
 * Turns an EnumVehicleMainType into display text. ToString walks an if-else chain that compares
 * the stored value with each of the thirteen members and returns the matching Strings entry. Any
 * maps to the shared StringAny, as in the other translators. A member added to the enum needs its
 * own branch here, or it renders empty.
 */
using SolroNex.Shared.Language;

namespace SolroNex.Shared.Translators
{
    public class EnumVehicleMainTypeTranslator : BaseEnumTranslator
    {
        public readonly EnumVehicleMainType Value;
        
        public EnumVehicleMainTypeTranslator(EnumVehicleMainType val)
        {
            Value = val;
        }

        public override string ToString()
        {
            if (Value == EnumVehicleMainType.Any)
            {
                return Strings.StringAny;
            }
            else if (Value == EnumVehicleMainType.Pkw)
            {
                return Strings.StringVehicleCar;
            }
            else if (Value == EnumVehicleMainType.Anhänger)
            {
                return Strings.StringVehicleTrailer;
            }
            else if (Value == EnumVehicleMainType.Busse)
            {
                return Strings.StringVehicleBussesAndCoaches;
            }
            else if (Value == EnumVehicleMainType.Motorräder)
            {
                return Strings.StringVehicleMotorcycles;
            }
            else if (Value == EnumVehicleMainType.LkwÜber7_5t)
            {
                return Strings.StringVehicleTruckOver7_5t;
            }
            else if (Value == EnumVehicleMainType.TransporterUndLkwBis7_5t)
            {
                return Strings.StringVehicleVansAndTrucksUpTo7_5t;
            }
            else if (Value == EnumVehicleMainType.Sattelzugmaschinen)
            {
                return Strings.StringVehicleSemiTrailerTruck;
            }
            else if (Value == EnumVehicleMainType.Wohnmobile)
            {
                return Strings.StringVehicleMotorHomeAndCaravan;
            }
            else if (Value == EnumVehicleMainType.Baumaschinen)
            {
                return Strings.StringVehicleConstructionMachines;
            }
            else if (Value == EnumVehicleMainType.Agrarfahrzeuge)
            {
                return Strings.StringVehicleAgriculturalVehicles;
            }
            else if (Value == EnumVehicleMainType.Stapler)
            {
                return Strings.StringVehicleForkliftTrucks;
            }
            else if (Value == EnumVehicleMainType.Auflieger)
            {
                return Strings.StringVehicleSemiTrailer;
            }

            // Reached only by values outside the thirteen members, such as a byte cast to 20,
            // which render as an empty string.
            return "";
        }
    }
}
