/*
 * Static helpers that turn filter values into display or storage strings and back. Enum lists are
 * stored as the byte value of each item followed by ";". The parse methods split on ";" and skip
 * blank pieces, so the trailing separator adds nothing. Blank text and the localized "any" string
 * both mean no restriction: NullStringCaption shows blank text as that string, and IsValueAny
 * accepts either form.
 */
using System;
using System.Collections.Generic;

namespace SolroNex.Shared
{
    public class Converter
    {
        /// <summary>
        /// Returns the localized "any" text for Any, fixed German labels for the other listed
        /// values, and null for any value not listed.
        /// </summary>
        public static string FahrzeugString(EnumVehicleMainType t)
        {
            switch (t)
            {
                case EnumVehicleMainType.Any: return Language.Strings.StringAny;
                case EnumVehicleMainType.Agrarfahrzeuge: return "Agrarfahrzeuge";
                case EnumVehicleMainType.Anhänger: return "Anhänger";
                case EnumVehicleMainType.Auflieger: return "Auflieger";
                case EnumVehicleMainType.Baumaschinen: return "Baumaschinen";
                case EnumVehicleMainType.Busse: return "Busse";
                case EnumVehicleMainType.LkwÜber7_5t: return "Lkw Über 7,5t";
                case EnumVehicleMainType.Motorräder: return "Motorräder";
                case EnumVehicleMainType.Pkw: return "Pkw";
                case EnumVehicleMainType.Sattelzugmaschinen: return "Sattelzugmaschinen (SZM)";
                case EnumVehicleMainType.Stapler: return "Stapler";
                case EnumVehicleMainType.TransporterUndLkwBis7_5t: return "Transporter und Lkw bis 7,5t";
                case EnumVehicleMainType.Wohnmobile: return "Wohnmobile";
            }
            return null;
        }


        /// <summary>
        /// Appends ", " after every item and then cuts the last two characters: ["a","b"] gives "a,
        /// b, " and then "a, b". An empty list stays "", and a list holding one empty string gives
        /// "".
        /// </summary>
        public static string SeparatedCommaString_FromStringList(List<string> list)
        {
            string separatedCommaString = "";

            foreach (string s in list)
            {
                separatedCommaString += s + ", ";
            }
            if (separatedCommaString.Length > 1)
                separatedCommaString = separatedCommaString.Substring(0, separatedCommaString.Length - 2);

            return separatedCommaString;
        }





        /// <summary>
        /// Only "false" in any casing and the exact string "0" give false. Everything else,
        /// including "" and "no", gives true, and null throws on the Equals call.
        /// </summary>
        public static bool ParseBool(string val)
        {
            if (val.Equals("false", StringComparison.OrdinalIgnoreCase))
                return false;

            if (val.Equals("0"))
                return false;

            return true;
        }



        /// <summary>
        /// Items whose underlying bytes are 2 and 5 give "2;5;", and an empty list gives "".
        /// </summary>
        public static string FromEnumFuelType_ToFilterItemSaveString(List<EnumFuelType> list)
        {
            string result = "";

            foreach (EnumFuelType f in list)
            {
                result += ((byte)f).ToString() + ";";
            }

            return result;
        }


        public static string FromEnumSellerType_ToFilterItemSaveString(List<EnumSellerType> list)
        {
            string result = "";

            foreach (EnumSellerType f in list)
            {
                result += ((byte)f).ToString() + ";";
            }

            return result;
        }


        public static List<EnumFuelType> FromFilterItemSaveString_ToEnumFuelTypeList(string s)
        {
            List<EnumFuelType> result = new List<EnumFuelType>();
            // "2;5;" splits into "2", "5" and "", and the blank piece is skipped. A piece that is
            // not a whole number from 0 to 255 makes byte.Parse throw.
            foreach (string stemp in s.Split(';'))
            {
                if (!stemp.Trim().Equals(""))
                {
                    result.Add((EnumFuelType)byte.Parse(stemp));
                }
            }
            return result;
        }


        /// <summary>
        /// Reads the same format as the fuel-type parser. The cast accepts any byte, including one
        /// that names no defined member.
        /// </summary>
        public static List<EnumSellerType> FromFilterItemSaveString_ToEnumSellerTypeList(string s)
        {
            List<EnumSellerType> result = new List<EnumSellerType>();
            foreach (string stemp in s.Split(';'))
            {
                if (!stemp.Trim().Equals(""))
                {
                    result.Add((EnumSellerType)byte.Parse(stemp));

                }
            }
            return result;
        }





        /// <summary>
        /// Gives the same result as SeparatedCommaString_FromStringList, including the empty-list
        /// case.
        /// </summary>
        public static string FromStringList_ToString(List<string> list)
        {
            string result = "";
            foreach (string s in list)
            {
                result += s + ", ";
            }
            if(result.Length>1)
                result = result.Substring(0, result.Length - 2);

            return result;
        }


        /// <summary>
        /// Empty or whitespace-only text is shown as the localized "any" string, and null throws on
        /// Trim.
        /// </summary>
        public static string NullStringCaption(string s)
        {
            if (s.Trim().Equals(""))
                return Language.Strings.StringAny;
            else
                return s;
        }

        public static bool IsValueAny(string val)
        {
            if (val.Trim().Equals("")) return true;

            if (val.Equals(Language.Strings.StringAny)) return true;

            return false;
        }
    }
}
