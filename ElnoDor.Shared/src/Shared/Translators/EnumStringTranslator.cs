/*
 * Holds a German word and translates it through Strings.TranslateWordFromDE on every ToString
 * call, so a change to Value shows up at once.
 */
using SolroNex.Shared.Language;

namespace SolroNex.Shared.Translators
{
    public class EnumStringTranslator : BaseEnumTranslator
    {
        public string Value
        {
            get;
            set;
        }

        public EnumStringTranslator(string stringDE)
        {
            Value = stringDE;
        }

        public override string ToString()
        {
            return Strings.TranslateWordFromDE(Value);
        }
    }
}
