/*
 * A phone number in three parts, country code, area code and number, with a display form and a
 * dialable form.
 */
using System;

namespace SolroNex.Shared
{
    public class TelefonItem
    {                
        public string land = "";
        public string vorwahl = "";
        public string nummer = "";
        
        public Car owner;
        public Telefontyp typ;

        public TelefonItem()
        {

        }

        public override string ToString()
        {
            return land + " " + vorwahl + nummer;
        }

        /// <summary>
        /// Drops one leading zero from the area code when both the country code and the area code
        /// are longer than one character. Example: +49 with 030 gives +4930 followed by the number.
        /// </summary>
        public string ToCallString()
        {
            string v = this.vorwahl;

            if (this.land.Length > 1)
            {
                if (v.Length > 1)
                {
                    if (v.StartsWith("0"))
                    {
                        v = v.Substring(1, v.Length - 1);
                    }
                }
            }

            return this.land + v + this.nummer;
        }
    }
}
