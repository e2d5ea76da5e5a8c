/*
 * Loads one country's postal-code coordinates from a binary blob and sorts them into 100 lists
 * keyed by the last two digits of each code, so GetItem only scans the one list a code can be in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Transactions;

namespace SolroNex.DistanceCalculator
{
    public class CountryZipItems
    {
        public string CountryCode { get; set; }
        /// <summary>
        /// List i holds the codes ending in the two digits of i; for example "80331" goes into list
        /// 31.
        /// </summary>
        private List<PlzKoordinaten>[] myItems = new List<PlzKoordinaten>[100];

        public CountryZipItems(byte[] data)
        {
            for (int i = 0; i <= 99; i++)
            {
                myItems[i] = new List<PlzKoordinaten>();
            }
            CountryCode = CountryCode;
            MemoryStream m = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(m);

            // The blob is read in this order: the country code as a length-prefixed string, an
            // Int64 entry count, then for each entry the code, Breite and Lenge.
            CountryCode = reader.ReadString();
            long count = reader.ReadInt64();

            for (long i = 0; i <= count - 1; i++)
            {
                PlzKoordinaten plzKoordinaten = new PlzKoordinaten();
                plzKoordinaten.PLZ = reader.ReadString();
                plzKoordinaten.Breite = reader.ReadDouble();
                plzKoordinaten.Lenge = reader.ReadDouble();
                myItems[GetBucketIndex(ref plzKoordinaten.PLZ)].Add(plzKoordinaten);
            }
            m.Dispose();

        }

        public PlzKoordinaten GetItem(string zip)
        {
            // Codes of three characters or fewer return null without a lookup, and a code whose
            // last two characters are not digits makes GetBucketIndex throw.
            if (zip.Length > 3)
            {
                var bucket = GetBucketIndex(ref zip);
                List<PlzKoordinaten> list = myItems[bucket];
                foreach (PlzKoordinaten k in list)
                {
                    if (k.PLZ.Equals(zip))
                    {
                        return k;
                    }
                }
            }
            return null;
        }


        private int GetBucketIndex(ref string zip)
        {
            return Convert.ToInt32(zip.Substring(zip.Length - 2, 2));
        }
    }
}
