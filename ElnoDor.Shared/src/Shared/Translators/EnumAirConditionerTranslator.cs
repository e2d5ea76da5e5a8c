/*
 * Wraps an EnumAirConditioner value for display. ToString maps Any, Klimaanlage, Klimaautomatik
 * and None to texts from Language.Strings, read on each call, and any other value to an empty
 * string.
 */
namespace SolroNex.Shared.Translators
{
    public class EnumAirConditionerTranslator: BaseEnumTranslator
    {
        public readonly Shared.EnumAirConditioner Value;

        public EnumAirConditionerTranslator(EnumAirConditioner val)
        {
            Value = val;
        }

        public override string ToString()
        {
            if (this.Value == EnumAirConditioner.Any)
                return Language.Strings.StringAny;

            if (this.Value == EnumAirConditioner.Klimaanlage)
                return Language.Strings.StringAirConditionerDefault;

            if (this.Value == EnumAirConditioner.Klimaautomatik)
                return Language.Strings.StringAirConditionerAuto;

            if (this.Value == EnumAirConditioner.None)
                return Language.Strings.StringAirConditionerNone;

            return "";
        }
    }
}
