/*
 * Event arguments carrying one phone number string, raised through MobileDealerClient.Call.
 */
using System;

namespace SolroNex.Shared
{
    public class PhonenumberEventArgs : EventArgs
    {
        public string Number;

        public PhonenumberEventArgs(string number)
        {
            this.Number = number;
        }
    }
}
