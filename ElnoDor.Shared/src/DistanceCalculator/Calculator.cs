using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace SolroNex.DistanceCalculator
{
    /// <summary>
    /// Loads the postal code tables for DE, CH, BE and AT once, in its constructor, and estimates
    /// distances between postal codes within one country.
    /// </summary>
    public class Calculator
    {
        private List<CountryZipItems> myCountries = new List<CountryZipItems>();
        /// <summary>
        /// Used instead of Math.PI in both the degree conversion and the arc cosine, so both sides
        /// use the same approximation.
        /// </summary>
        const double pi = 3.14159265358979;
        /// <summary>
        /// Equatorial Earth radius in km, which makes CalculateDistance return whole kilometres.
        /// </summary>
        const double welt = 6378.137;
        /// <summary>
        /// A missing resource name makes GetManifestResourceStream return null, and the next line
        /// then throws, so the calculator cannot be built without all four tables.
        /// </summary>
        public Calculator()
        {
            Stream myStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ElnoDor.Shared.Resources.DE.dat");
            byte[] b = new byte[myStream.Length];
            // A single Read call is relied on to fill the whole buffer; if it returns fewer bytes,
            // the rest of b stays zero and the table parsed from it is cut short.
            myStream.Read(b, 0, b.Length);
            myCountries.Add(new CountryZipItems(b));
            myStream.Dispose();

            myStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ElnoDor.Shared.Resources.CH.dat");
            b = new byte[myStream.Length];
            myStream.Read(b, 0, b.Length);
            myCountries.Add(new CountryZipItems(b));
            myStream.Dispose();

            myStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ElnoDor.Shared.Resources.BE.dat");
            b = new byte[myStream.Length];
            myStream.Read(b, 0, b.Length);
            myCountries.Add(new CountryZipItems(b));
            myStream.Dispose();

            myStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ElnoDor.Shared.Resources.AT.dat");
            b = new byte[myStream.Length];
            myStream.Read(b, 0, b.Length);
            myCountries.Add(new CountryZipItems(b));
            myStream.Dispose();
        }

        /// <summary>
        /// Country codes are compared ignoring case, and the code comes from the resource data, not
        /// from the resource name. Returns null when no table matches.
        /// </summary>
        public CountryZipItems? GetCountryZipItems(string CountryCode)
        {
            foreach (CountryZipItems x in myCountries)
                if (x.CountryCode.Equals(CountryCode, StringComparison.OrdinalIgnoreCase))
                {
                    return x;
                }
            return null;
        }

        /// <summary>
        /// Returns whole km, 5 for identical postal codes in one country, and -1 when the countries
        /// differ, a table or postal code is missing, or anything throws.
        /// </summary>
        public int CalculateDistance(string sourceCountryCode, string sourceZipCode, string destCountryCode, string destZipCode)
        {
            try
            {

                // Identical postal codes in the same country return 5 km; "12345" in DE against
                // "12345" in AT goes on to the country check and returns -1.
                if (sourceZipCode == destZipCode && sourceCountryCode == destCountryCode)
                {
                    return 5;
                }
                else if (sourceCountryCode != destCountryCode)
                {
                    return -1;
                }
                else
                {
                    CountryZipItems? item = GetCountryZipItems(sourceCountryCode);
                    if (item == null)
                    {
                        return -1;
                    }
                    CountryZipItems? item2 = GetCountryZipItems(destCountryCode);
                    if (item2 == null)
                    {
                        return -1;
                    }
                    PlzKoordinaten sourceKoordinaten = item.GetItem(sourceZipCode);
                    PlzKoordinaten destKoordinaten = item2.GetItem(destZipCode);
                    if (sourceKoordinaten == null || destKoordinaten == null)
                    {
                        return -1;
                    }
                    // The formula below is symmetric only in the latitude pair, so keep Breite in
                    // lat1/lat2.
                    double lat1 = deg2rad(sourceKoordinaten.Breite);
                    double lon1 = deg2rad(sourceKoordinaten.Lenge);
                    double lat2 = deg2rad(destKoordinaten.Breite);
                    double lon2 = deg2rad(destKoordinaten.Lenge);
                    // Spherical law of cosines: the central angle in radians times the radius. For
                    // example, an angle of 0.01 rad gives 0.01 × 6378.137 ≈ 64 km.
                    return Convert.ToInt32(acos(Math.Sin(lat1) * Math.Sin(lat2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Cos(lon1 - lon2)) * welt);
                }
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Throws NullReferenceException for an unknown country code, and returns null for an
        /// unknown postal code.
        /// </summary>
        public PlzKoordinaten GetKoordinaten(string CountryCode, string plz)
        {
            return GetCountryZipItems(CountryCode).GetItem(plz);
        }


        private double deg2rad(double deg)
        {
            return deg * pi / 180.0;
        }

        /// <summary>
        /// Arc cosine built from Atan: acos(x) = π/2 − atan(x/√(1−x²)). ±1 and beyond, which
        /// rounding gives for points that are (nearly) the same, are handled on their own, so
        /// there is no division by zero and no root of a negative number.
        /// </summary>
        private double acos(double x)
        {
            if (Math.Abs(x) < 1)
            {
                return (pi / 2.0) - Math.Atan(x / (Math.Sqrt(1.0 - x * x)));
            }
            else
            {
                if (x <= -1)
                    return pi;
                else
                    return 0;
            }
        }

    }
}
