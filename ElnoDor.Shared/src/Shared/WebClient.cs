/*
 * Extends System.Net.WebClient with a Timeout, in milliseconds, that every request uses as both
 * Timeout and ReadWriteTimeout.
 */
using System;
using System.Net;

namespace SolroNex.Shared
{
    public class WebClient: System.Net.WebClient
    {
        public int Timeout { get; set; }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest w = base.GetWebRequest(uri);
            // The cast on the next line throws for an address whose request is not an
            // HttpWebRequest.
            w.Timeout = this.Timeout;
            ((HttpWebRequest)w).ReadWriteTimeout = this.Timeout;

            return w;
        }
    }
}
