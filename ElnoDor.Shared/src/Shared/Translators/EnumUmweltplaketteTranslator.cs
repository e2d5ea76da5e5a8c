/*
 * Renders a sticker value: Any uses Strings.StringAny, and the others pass their German member
 * name, such as "Gelb", through EnumStringTranslator for translation.
 */
using SolroNex.Shared.Language;

namespace SolroNex.Shared.Translators
{
    public class EnumUmweltplaketteTranslator : BaseEnumTranslator
    {
        public readonly EnumUmweltplakette Value;
        
        public EnumUmweltplaketteTranslator(EnumUmweltplakette val)
        {
            Value = val;
        }

        public override string ToString()
        {
            if (Value == EnumUmweltplakette.Any)
            {
                return Strings.StringAny;
            }
            return new EnumStringTranslator(Value.ToString()).ToString();
        }
    }
}
