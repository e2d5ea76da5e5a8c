/*
 * Wraps an EnumAuswahl value for display. ToString maps Any, nichtAnzeigen and nurAnzeigen to
 * texts from Language.Strings, read on each call, and any other value to an empty string.
 */
namespace SolroNex.Shared.Translators
{
    public class EnumAuswahlTranslator : BaseEnumTranslator
    {
        public readonly EnumAuswahl Value;

        public EnumAuswahlTranslator(EnumAuswahl val)
        {
            Value = val;
        }

        public override string ToString()
        {
            if (this.Value == EnumAuswahl.Any)
                return Language.Strings.StringAny;

            if (this.Value == EnumAuswahl.nichtAnzeigen)
                return Language.Strings.StringNotShow;

            if (this.Value == EnumAuswahl.nurAnzeigen)
                return Language.Strings.StringOnlyShow;

            return "";
        }
    }
}
