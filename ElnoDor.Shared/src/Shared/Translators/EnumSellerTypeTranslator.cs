/*
 * Wraps an EnumSellerType and maps each of its four members to the matching Strings entry when
 * ToString is called.
 */
using SolroNex.Shared.Language;

namespace SolroNex.Shared.Translators
{
    public class EnumSellerTypeTranslator : BaseEnumTranslator
    {
        public readonly EnumSellerType Value;
        
        public EnumSellerTypeTranslator(EnumSellerType val)
        {
            Value = val;
        }

        public override string ToString()
        {
            if (Value == EnumSellerType.Any)
            {
                return Strings.StringAny;
            }
            else if (Value == EnumSellerType.Commercial)
            {
                return Strings.StringSellerCommercial;
            }
            else if (Value == EnumSellerType.Dealer)
            {
                return Strings.StringSellerDealer;
            }
            else if (Value == EnumSellerType.Private)
            {
                return Strings.StringSellerPrivate;
            }
            // Values outside the four defined members, which a byte cast can produce, render as an
            // empty string.
            return "";
        }
    }
}
