/*
 * Exception whose message wraps the failing function name as "Service error [name]".
 */
using System;

namespace SolroNex.Shared.Exceptions
{
    public class ServiceErrorException : Exception
    {
        public ServiceErrorException( string inFunction ) : base( "Service error ["+inFunction+"]" )
        {
        }
    }
}
