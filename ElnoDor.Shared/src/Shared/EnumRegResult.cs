/*
 * Registration outcomes with fixed codes: OK is zero and Unknown is minus one.
 */
namespace SolroNex.Shared
{
    public enum EnumRegResult
    {
        Unknown = -1,
        OK = 0,
        AlreadyExist = 1,
        AlreadyRegistered = 2,
        EmailAddressError = 3,
        PasswordError = 4,
        DeviceIDError = 5
    }
}
