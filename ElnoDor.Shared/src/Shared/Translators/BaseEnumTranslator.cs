/*
 * Empty abstract base shared by the display-text translator classes.
 */
namespace SolroNex.Shared.Translators
{
    public abstract class BaseEnumTranslator
    {
        protected BaseEnumTranslator()
        {
        }
    }
}
