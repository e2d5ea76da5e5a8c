/*
 * Renders a door range: Any uses Strings.StringAny, and the other ranges are fixed, untranslated
 * slash pairs such as "4/5".
 */
using SolroNex.Shared.Language;

namespace SolroNex.Shared.Translators
{
    public class EnumTuerenTranslator : BaseEnumTranslator
    {
        public readonly EnumTueren Value;
        
        public EnumTuerenTranslator(EnumTueren val)
        {
            Value = val;
        }

        public override string ToString()
        {
            if (Value == EnumTueren.Any)
            {
                return Strings.StringAny;
            }
            else if (Value == EnumTueren.Tueren_2_3)
            {
                return "2/3";
            }
            else if (Value == EnumTueren.Tueren_4_5)
            {
                return "4/5";
            }
            else if (Value == EnumTueren.Tueren_6_7)
            {
                return "6/7";
            }

            // Integer values outside the four members render empty.
            return "";
        }
    }
}
