/*
 * Pairs display text with a key; ToString returns the text unchanged, without translation, and Key
 * stays readable by callers.
 */
namespace SolroNex.Shared.Translators
{
    public class LandTranslator : BaseEnumTranslator
    {
        public readonly string Value;
        public readonly string Key;

        public LandTranslator(string LandText, string landKey)
        {
            Value = LandText;
            Key = landKey;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
