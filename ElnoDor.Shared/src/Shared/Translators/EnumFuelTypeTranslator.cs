/*
 * Wraps an EnumFuelType value for display. ToString tests the members one at a time and returns
 * the text from Language.Strings for the first match, read on each call.
 */
namespace SolroNex.Shared.Translators
{
    public class EnumFuelTypeTranslator : BaseEnumTranslator
    {
        public readonly Shared.EnumFuelType Value;

        public EnumFuelTypeTranslator(EnumFuelType val)
        {
            Value = val;
        }

        public override string ToString()
        {
            // Every member checked here has its own text. A member added to EnumFuelType without a
            // branch here shows as an empty string.
            if (this.Value == EnumFuelType.Autogas)
                return Language.Strings.StringLPG;

            if (this.Value == EnumFuelType.Any)
                return Language.Strings.StringAny;

            if (this.Value == EnumFuelType.Benzin)
                return Language.Strings.StringPetrol;

            if (this.Value == EnumFuelType.Diesel)
                return Language.Strings.StringDiesel;

            if (this.Value == EnumFuelType.Elektro)
                return Language.Strings.StringElectric;

            if (this.Value == EnumFuelType.Erdgas)
                return Language.Strings.StringNaturalGas;

            if (this.Value == EnumFuelType.Ethanol)
                return Language.Strings.StringEthanol;

            if (this.Value == EnumFuelType.Gas)
                return Language.Strings.StringGas;

            // The two hybrid members get separate texts rather than one shared label.
            if (this.Value == EnumFuelType.Hybrid_BenzinElektro)
                return Language.Strings.StringHybridPetrol;

            if (this.Value == EnumFuelType.Hybrid_DieselElektro)
                return Language.Strings.StringHybridDiesel;

            if (this.Value == EnumFuelType.Wasserstoff)
                return Language.Strings.StringHydrogen;

            if (this.Value == EnumFuelType.Andere)
                return Language.Strings.StringOther; 

            // Reached only by a value that none of the twelve checks above names.
            return "";
        }
    }
}
