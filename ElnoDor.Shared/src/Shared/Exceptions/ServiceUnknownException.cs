/*
 * Unknown-error exception whose message is "unknown error [function]", optionally followed by a
 * newline and extra text.
 */
using System;

namespace SolroNex.Shared.Exceptions
{
    public class ServiceUnknownException : Exception
    {
        public ServiceUnknownException(string inFunction) : base("unknown error [" + inFunction + "]")
        {
        }

        public ServiceUnknownException(string inFunction, string msg) : base("unknown error [" + inFunction + "]\n"+msg)
        {
        }
    }
}
