/*
 * Wraps an EnumTransmission and maps each of its four members to the matching Strings entry when
 * ToString is called.
 */
using SolroNex.Shared.Language;

namespace SolroNex.Shared.Translators
{
    public class EnumTransmissionTranslator : BaseEnumTranslator
    {
        public readonly EnumTransmission Value;
        
        public EnumTransmissionTranslator(EnumTransmission val)
        {
            Value = val;
        }

        public override string ToString()
        {
            if (Value == EnumTransmission.Any)
            {
                return Strings.StringAny;
            }
            else if (Value == EnumTransmission.Automatic)
            {
                return Strings.StringTransmissionAutomatic;
            }
            else if (Value == EnumTransmission.Manual)
            {
                return Strings.StringTransmissionManual;
            }
            else if (Value == EnumTransmission.SemiAutomatic)
            {
                return Strings.StringTransmissionSemiAutomatic;
            }
            // Values outside the four defined members, which a byte cast can produce, render as an
            // empty string.
            return "";
        }
    }
}
