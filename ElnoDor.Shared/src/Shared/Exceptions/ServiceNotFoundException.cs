/*
 * Internal exception, visible only inside its assembly, with the message "Service not found
 * [name]".
 */
using System;

namespace SolroNex.Shared.Exceptions
{
    class ServiceNotFoundException : Exception
    {
        public ServiceNotFoundException(string inFunction) : base("Service not found [" + inFunction + "]")
        {
        }
    }
}
