/*
 * Wraps a German color name and shows it through TranslateWordFromDE, so Value itself stays
 * German.
 */
namespace SolroNex.Shared.Translators
{
    public class ColorTranslator : BaseEnumTranslator
    {
        public string Value { get; set; }

        public ColorTranslator(string colorDE)
        {
            this.Value = colorDE;
        }

        public override string ToString()
        {
            return Language.Strings.TranslateWordFromDE(Value);
        }        
    }
}
