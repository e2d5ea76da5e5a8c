/*
 * Shows an EnumInterior value by passing its member name to EnumStringTranslator and returning
 * that result.
 */
namespace SolroNex.Shared.Translators
{
    public class EnumInteriorTranslator : BaseEnumTranslator
    {
        public readonly Shared.EnumInterior Value;

        public EnumInteriorTranslator(EnumInterior val)
        {
            Value = val;
        }

        public override string ToString()
        {
            return new EnumStringTranslator( Value.ToString() ).ToString();
        }
    }
}
