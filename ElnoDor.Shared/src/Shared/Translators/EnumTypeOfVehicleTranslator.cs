/*
 * Maps each of the seven EnumTypeOfVehicle members to the matching Strings entry when ToString is
 * called. The checks run in a different order from the enum declaration, which has no effect
 * because each branch compares one exact value.
 */
using SolroNex.Shared.Language;

namespace SolroNex.Shared.Translators
{
    public class EnumTypeOfVehicleTranslator : BaseEnumTranslator
    {
        public readonly EnumTypeOfVehicle Value;
        
        public EnumTypeOfVehicleTranslator(EnumTypeOfVehicle val)
        {
            Value = val;
        }

        public override string ToString()
        {
            if (Value == EnumTypeOfVehicle.Any)
            {
                return Strings.StringAny;
            }
            else if (Value == EnumTypeOfVehicle.Gebrauchtfahrzeug)
            {
                return Strings.StringUsedVehicle;
            }
            else if (Value == EnumTypeOfVehicle.Jahreswagen)
            {
                return Strings.StringJahreswagen;
            }
            else if (Value == EnumTypeOfVehicle.Neu)
            {
                return Strings.StringNeuWagen;
            }
            else if (Value == EnumTypeOfVehicle.Oldtimer)
            {
                return Strings.StringOldtimer;
            }
            else if (Value == EnumTypeOfVehicle.Tageszulassung)
            {
                return Strings.StringPreRegistration;
            }
            else if (Value == EnumTypeOfVehicle.Vorführfahrzeug)
            {
                return Strings.StringDemonstrationVehicle;
            }

            // Reached only by values outside the seven members, such as a byte cast to 9, which
            // render as an empty string.
            return "";
        }
    }
}
