/*
 * Wraps an EnumMwst value and renders it as the matching Strings entry when ToString is called.
 */
using SolroNex.Shared.Language;

namespace SolroNex.Shared.Translators
{
    public class EnumMwstTranslator : BaseEnumTranslator
    {
        public readonly EnumMwst Value;
        
        public EnumMwstTranslator(EnumMwst val)
        {
            Value = val;
        }

        public override string ToString()
        {
            if (Value == EnumMwst.Any)
            {
                return Strings.StringAny;
            }
            else if (Value == EnumMwst.VATIncluded)
            {
                return Strings.StringVATIncluded;
            }
            else if (Value == EnumMwst.VATNotIncluded)
            {
                return Strings.StringVATNotIncluded;
            }

            // Reached only by values outside the three members, such as a cast byte 7, which
            // render as an empty string.
            return "";
        }
    }
}
