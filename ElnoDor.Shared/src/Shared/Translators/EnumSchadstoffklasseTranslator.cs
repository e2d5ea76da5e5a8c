/*
 * Renders an emission class for display: Any uses Strings.StringAny, while every Euro class falls
 * back to its member name, such as "Euro4". An undefined value prints its number.
 */
using SolroNex.Shared.Language;

namespace SolroNex.Shared.Translators
{
    public class EnumSchadstoffklasseTranslator : BaseEnumTranslator
    {
        public readonly EnumSchadstoffklasse Value;

        public EnumSchadstoffklasseTranslator(EnumSchadstoffklasse val)
        {
            Value = val;
        }

        public override string ToString()
        {
            if (Value == EnumSchadstoffklasse.Any)
            {
                return Strings.StringAny;
            }

            return Value.ToString();
        }
    }
}
