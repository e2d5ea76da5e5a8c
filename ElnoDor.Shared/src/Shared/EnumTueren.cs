/*
 * Door-count ranges; EnumTuerenTranslator renders them as 2/3, 4/5 and 6/7.
 */
namespace SolroNex.Shared
{
    public enum EnumTueren
    {
        Any,
        Tueren_2_3,
        Tueren_4_5,
        Tueren_6_7
    }
}
