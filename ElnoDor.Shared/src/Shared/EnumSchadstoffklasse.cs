/*
 * Short-backed emission classes; Any is zero, and Euro1 through Euro7 are 1–7.
 */
namespace SolroNex.Shared
{
    public enum EnumSchadstoffklasse: short
    {
        Any,
        Euro1,
        Euro2,
        Euro3,
        Euro4,
        Euro5,
        Euro6,
        Euro7
    }
}
