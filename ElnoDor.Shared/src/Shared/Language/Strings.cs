/*
 * Supplies the user-interface texts as public static fields that start out as German literals.
 * Load replaces them from tab-separated tables embedded in the assembly: it reads the German table
 * into RawItemsDE, then the table for the requested culture (or English) into RawItems, and
 * assigns each recognized key to its field. The translator classes read these fields inside
 * ToString, so text rendered after Load shows the loaded language. TranslateWordFromDE uses both
 * lists together to map a German text to the active culture through its key. All of this state is
 * static and shared by the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace SolroNex.Shared.Language
{
    /// <summary>
    /// Holds the interface texts as static fields. They start in German, and Load overwrites them
    /// with the selected culture's table.
    /// </summary>
    public class Strings
    {
        /// <summary>
        /// One tab-separated line from a language table: key, then text.
        /// </summary>
        public class RawItem
        {
            /// <summary>
            /// The key from the first column. Load compares it with field names and
            /// TranslateWordFromDE compares it with a looked-up key, both ignoring case but neither
            /// trimming it, so a key written with a stray space matches nothing.
            /// </summary>
            public string name;
            /// <summary>
            /// The text from the second column, stored exactly as read. It is assigned to a field
            /// or returned unchanged, and it is searched untrimmed, so a German text with spaces
            /// around it never matches a trimmed word.
            /// </summary>
            public string value;
        }

        /// <summary>
        /// Entries of the active culture, searched by key in TranslateWordFromDE.
        /// </summary>
        public static List<RawItem> RawItems = new List<RawItem>();
        /// <summary>
        /// German entries, searched by text to find a key. Load appends to both lists and never
        /// clears them, so calling it twice leaves duplicates.
        /// </summary>
        public static List<RawItem> RawItemsDE = new List<RawItem>();
        /// <summary>
        /// The defaults below are the German texts. They stay in effect when a key is missing from
        /// the loaded table or loading fails.
        /// </summary>
        public static string StringAny = "(beliebig)";
        /// <summary>
        /// Like StringAny, each field from here down has exactly one branch in Load. A new field
        /// needs its own branch there, or it keeps its German default in every language.
        /// </summary>
        public static string StringOther = "Andere";
        public static string StringLPG = "Autogas (LPG)";
        public static string StringPetrol = "Benzin";
        public static string StringDiesel = "Diesel";
        public static string StringElectric = "Elektro";
        public static string StringNaturalGas = "Erdgas (CNG)";
        public static string StringEthanol = "Ethanol";
        public static string StringGas = "Gas";
        public static string StringHybridPetrol = "Hybrid (Benzin/Elektro)";
        public static string StringHybridDiesel = "Hybrid (Diesel/Elektro)";
        public static string StringHydrogen = "Wasserstoff";
        public static string StringNotShow = "nicht Anzeigen";
        public static string StringOnlyShow = "nur Anzeigen";
        public static string StringTransmissionAutomatic = "Automatik";
        public static string StringTransmissionManual = "Schaltgetriebe";
        public static string StringTransmissionSemiAutomatic = "Halbautomatik";
        public static string StringAirConditionerAuto = "Klimaautomatik";
        public static string StringAirConditionerDefault = "Klimaanlage";
        public static string StringAirConditionerNone = "Keine";
        public static string StringSellerPrivate = "Privat";
        public static string StringSellerDealer = "Händler";
        public static string StringSellerCommercial = "Gewerblich";
        /// <summary>
        /// The trailing space is part of the text. A loaded value replaces it verbatim, so the
        /// table decides whether that space stays.
        /// </summary>
        public static string StringPhonenumberCaptionShort = "Tel.: ";
        public static string StringVATIncluded = "ausweisbar";
        public static string StringVATNotIncluded = "nicht ausweisbar";
        public static string StringOK = "OK";
        public static string StringCancel = "Abbrechen";
        public static string StringExpired = "abgelaufen";
        public static string StringBLForThisFunction = "Erweitern Sie Ihre Lizenz um diese Funktion nutzen zu können";
        public static string StringBLForNoLimitation = "Bitte Hersteller / Modell eingeben, oder erweitern Sie Ihre Lizenz um ohne Begrenzungen zu suchen.";
        public static string StringFilterLimitation = "Sie haben den Limit, Anzahl der Suchfilter erreicht";
        public static string StringExpandLicenseForLimit = "bitte erweitern Sie Ihre Lizenz um noch mehr Suchfilter anzulegen.";
        public static string StringRemoveAllFoundCars = "Es werden alle gefundene Fahrzeuge gelöscht!";
        public static string StringRemoveAllParkingCars = "Es werden alle geparkte Fahrzeuge gelöscht!";
        public static string StringCheckInternetConnection = "bitte prüfen Sie ob Internet zu Verfügung steht!";
        public static string StringUsedVehicle = "Gebrauchtfahrzeug";
        public static string StringJahreswagen = "Jahreswagen";
        public static string StringNeuWagen = "Neu";
        public static string StringOldtimer = "Oldtimer";
        public static string StringPreRegistration = "Tageszulassung";
        public static string StringDemonstrationVehicle = "Vorführfahrzeug";
        public static string StringVehicleAgriculturalVehicles = "Agrarfahrzeuge";
        public static string StringVehicleBussesAndCoaches = "Busse";
        public static string StringVehicleCar = "Pkw";
        public static string StringVehicleConstructionMachines = "Baumaschinen";
        public static string StringVehicleForkliftTrucks = "Stapler";
        public static string StringVehicleMotorcycles = "Motorräder";
        public static string StringVehicleMotorHomeAndCaravan = "Wohnmobile";
        public static string StringVehicleSemiTrailer = "Auflieger";
        public static string StringVehicleSemiTrailerTruck = "Sattelzugmaschinen (SZM)";
        public static string StringVehicleTrailer = "Anhänger";
        public static string StringVehicleTruckOver7_5t = "Lkw über 7,5t";
        public static string StringVehicleVansAndTrucksUpTo7_5t = "Transporter und Lkw bis 7,5t";

        /// <summary>
        /// Loads the German table first, then the table for culture. If no table exists for
        /// culture, the English table is loaded instead. Any exception is swallowed, so texts
        /// remain as they were.
        /// </summary>
        public static void Load(string culture)
        {
            // If the German resource is absent, GetManifestResourceStream returns null and the
            // StreamReader constructor throws, so control reaches the empty catch before either
            // list or any field changes. An exception partway through the culture table leaves the
            // fields set so far translated and the rest at their earlier texts.
            try
            {
                // The tables are looked up by full resource name in the assembly that defines
                // Strings, so they have to be embedded there under the ElnoDor.Shared.Language
                // prefix.
                var assembly = typeof(Strings).GetTypeInfo().Assembly;
                // This one variable holds, in turn, the German stream, the probe for the culture
                // and the culture stream that is actually read.
                Stream stream;
                // The German table must load first, because translating by word needs German text
                // mapped to keys.
                stream = assembly.GetManifestResourceStream("ElnoDor.Shared.Language.de.strings");

                // Both tables are read as UTF-7, so the resource files must be written in that
                // encoding.
                StreamReader stringReader = new StreamReader(stream, Encoding.UTF7);
                while (!stringReader.EndOfStream)
                {
                    // Splits on tab. Lines with fewer than two fields are skipped, and columns
                    // past the second are ignored.
                    var fields = stringReader.ReadLine().Split('\u0009');
                    // A blank line, or any line without a tab, yields a single field and is
                    // skipped.
                    if (fields.Length > 1)
                    {
                        string key = fields[0];
                        string value = fields[1];
                        // Every German line is kept, including those whose key has no field,
                        // because TranslateWordFromDE searches this list by text and not by field.
                        RawItem item = new RawItem();
                        item.name = key;
                        item.value = value;
                        RawItemsDE.Add(item);
                    }
                }
                // Disposing the reader also closes the German stream it wraps, which is why stream
                // is reassigned before it is used again.
                stringReader.Dispose();

                // A missing resource is reported as null here, which falls back to English.
                try
                {
                    // The culture string is inserted as given, with no normalization. "fr" asks
                    // for ElnoDor.Shared.Language.fr.strings, while "de-DE" asks for its own
                    // resource and, if there is none, falls back to English rather than German. A
                    // null culture concatenates as empty and asks for
                    // "ElnoDor.Shared.Language..strings".
                    stream = assembly.GetManifestResourceStream("ElnoDor.Shared.Language." + culture + ".strings");
                    if (stream == null)
                    {
                        // Passing "de" loads the German table twice, once into each list. The
                        // fields then take the table's German texts, which may differ from the
                        // literals above.
                        culture = "en";
                    }
                }
                catch (Exception)
                {
                    // Any exception from the probe also leads to English, so an unusable culture
                    // name does not stop the load at this point.
                    culture = "en";
                }

                // The stream is opened a second time because the probe above only checks for
                // existence. The probe stream is not read, only disposed.
                stream?.Dispose();
                // If the English table is missing as well, this returns null and the next line
                // throws into the outer catch. RawItems then stays as it was, and every field
                // keeps its previous text.
                stream = assembly.GetManifestResourceStream("ElnoDor.Shared.Language." + culture + ".strings");
                stringReader = new StreamReader(stream, Encoding.UTF7);

                // Unlike the German pass, this loop both records each line and assigns recognized
                // keys to their fields.
                while (!stringReader.EndOfStream)
                {
                    var fields = stringReader.ReadLine().Split('\u0009');
                    if (fields.Length > 1)
                    {
                        string key = fields[0];
                        string value = fields[1];
                        RawItem item = new RawItem();
                        item.name = key;
                        item.value = value;
                        // The line is recorded before its key is tested, so keys with no field
                        // still reach RawItems and remain available to TranslateWordFromDE.
                        RawItems.Add(item);
                        // Keys match case-insensitively. Some keys differ from their field names:
                        // "StringAutomaticAirConditioning", "StringAirConditioner", "StringNone1",
                        // "StringPrivate", "StringDealer", "StringCommercial".
                        if (key.Equals("StringOK", StringComparison.OrdinalIgnoreCase))
                        {
                            // When a key appears twice in one table, the later line wins for the
                            // field because each occurrence overwrites it. TranslateWordFromDE
                            // returns the earlier one instead, since it stops at the first match.
                            // Each continue only moves on to the next line, which is the same as
                            // reaching the end of the else-if chain.
                            StringOK = value;
                            continue;
                        }
                        else if (key.Equals("StringCancel", StringComparison.OrdinalIgnoreCase))
                        {
                            StringCancel = value;
                            continue;
                        }
                        else if (key.Equals("StringExpired", StringComparison.OrdinalIgnoreCase))
                        {
                            StringExpired = value;
                            continue;
                        }
                        else if (key.Equals("StringBLForThisFunction", StringComparison.OrdinalIgnoreCase))
                        {
                            StringBLForThisFunction = value;
                            continue;
                        }
                        else if (key.Equals("StringBLForNoLimitation", StringComparison.OrdinalIgnoreCase))
                        {
                            StringBLForNoLimitation = value;
                            continue;
                        }
                        else if (key.Equals("StringFilterLimitation", StringComparison.OrdinalIgnoreCase))
                        {
                            StringFilterLimitation = value;
                            continue;
                        }
                        else if (key.Equals("StringExpandLicenseForLimit", StringComparison.OrdinalIgnoreCase))
                        {
                            StringExpandLicenseForLimit = value;
                            continue;
                        }
                        else if (key.Equals("StringRemoveAllFoundCars", StringComparison.OrdinalIgnoreCase))
                        {
                            StringRemoveAllFoundCars = value;
                            continue;
                        }
                        else if (key.Equals("StringRemoveAllParkingCars", StringComparison.OrdinalIgnoreCase))
                        {
                            StringRemoveAllParkingCars = value;
                            continue;
                        }
                        else if (key.Equals("StringCheckInternetConnection", StringComparison.OrdinalIgnoreCase))
                        {
                            StringCheckInternetConnection = value;
                            continue;
                        }
                        else if (key.Equals("StringAny", StringComparison.OrdinalIgnoreCase))
                        {
                            // Every translator returns StringAny for its Any member, so this
                            // single key relabels the Any option of all the filter lists at once.
                            StringAny = value;
                            continue;
                        }
                        else if (key.Equals("StringOther", StringComparison.OrdinalIgnoreCase))
                        {
                            StringOther = value;
                            continue;
                        }
                        else if (key.Equals("StringLPG", StringComparison.OrdinalIgnoreCase))
                        {
                            StringLPG = value;
                            continue;
                        }
                        else if (key.Equals("StringPetrol", StringComparison.OrdinalIgnoreCase))
                        {
                            StringPetrol = value;
                            continue;
                        }
                        else if (key.Equals("StringDiesel", StringComparison.OrdinalIgnoreCase))
                        {
                            StringDiesel = value;
                            continue;
                        }
                        else if (key.Equals("StringElectric", StringComparison.OrdinalIgnoreCase))
                        {
                            StringElectric = value;
                            continue;
                        }
                        else if (key.Equals("StringNaturalGas", StringComparison.OrdinalIgnoreCase))
                        {
                            StringNaturalGas = value;
                            continue;
                        }
                        else if (key.Equals("StringEthanol", StringComparison.OrdinalIgnoreCase))
                        {
                            StringEthanol = value;
                            continue;
                        }
                        else if (key.Equals("StringGas", StringComparison.OrdinalIgnoreCase))
                        {
                            StringGas = value;
                            continue;
                        }
                        else if (key.Equals("StringHybridPetrol", StringComparison.OrdinalIgnoreCase))
                        {
                            StringHybridPetrol = value;
                            continue;
                        }
                        else if (key.Equals("StringHybridDiesel", StringComparison.OrdinalIgnoreCase))
                        {
                            StringHybridDiesel = value;
                            continue;
                        }
                        else if (key.Equals("StringHydrogen", StringComparison.OrdinalIgnoreCase))
                        {
                            StringHydrogen = value;
                            continue;
                        }
                        else if (key.Equals("StringNotShow", StringComparison.OrdinalIgnoreCase))
                        {
                            StringNotShow = value;
                            continue;
                        }
                        else if (key.Equals("StringOnlyShow", StringComparison.OrdinalIgnoreCase))
                        {
                            StringOnlyShow = value;
                            continue;
                        }
                        else if (key.Equals("StringTransmissionAutomatic", StringComparison.OrdinalIgnoreCase))
                        {
                            StringTransmissionAutomatic = value;
                            continue;
                        }
                        else if (key.Equals("StringTransmissionManual", StringComparison.OrdinalIgnoreCase))
                        {
                            StringTransmissionManual = value;
                            continue;
                        }
                        else if (key.Equals("StringTransmissionSemiAutomatic", StringComparison.OrdinalIgnoreCase))
                        {
                            StringTransmissionSemiAutomatic = value;
                            continue;
                        }
                        else if (key.Equals("StringAutomaticAirConditioning", StringComparison.OrdinalIgnoreCase))
                        {
                            StringAirConditionerAuto = value;
                            continue;
                        }
                        else if (key.Equals("StringAirConditioner", StringComparison.OrdinalIgnoreCase))
                        {
                            StringAirConditionerDefault = value;
                            continue;
                        }
                        else if (key.Equals("StringNone1", StringComparison.OrdinalIgnoreCase))
                        {
                            StringAirConditionerNone = value;
                            continue;
                        }
                        else if (key.Equals("StringPrivate", StringComparison.OrdinalIgnoreCase))
                        {
                            StringSellerPrivate = value;
                            continue;
                        }
                        else if (key.Equals("StringDealer", StringComparison.OrdinalIgnoreCase))
                        {
                            StringSellerDealer = value;
                            continue;
                        }
                        else if (key.Equals("StringCommercial", StringComparison.OrdinalIgnoreCase))
                        {
                            StringSellerCommercial = value;
                            continue;
                        }
                        else if (key.Equals("StringPhonenumberCaptionShort", StringComparison.OrdinalIgnoreCase))
                        {
                            StringPhonenumberCaptionShort = value;
                            continue;
                        }
                        else if (key.Equals("StringVATIncluded", StringComparison.OrdinalIgnoreCase))
                        {
                            // These two keys supply what EnumMwstTranslator shows for VATIncluded
                            // and VATNotIncluded.
                            StringVATIncluded = value;
                            continue;
                        }
                        else if (key.Equals("StringVATNotIncluded", StringComparison.OrdinalIgnoreCase))
                        {
                            StringVATNotIncluded = value;
                            continue;
                        }
                        else if (key.Equals("StringUsedVehicle", StringComparison.OrdinalIgnoreCase))
                        {
                            // These six keys feed the labels in EnumTypeOfVehicleTranslator. The
                            // new-vehicle label lives in StringNeuWagen, while the enum member it
                            // serves is Neu.
                            StringUsedVehicle = value;
                            continue;
                        }
                        else if (key.Equals("StringJahreswagen", StringComparison.OrdinalIgnoreCase))
                        {
                            StringJahreswagen = value;
                            continue;
                        }
                        else if (key.Equals("StringNeuWagen", StringComparison.OrdinalIgnoreCase))
                        {
                            StringNeuWagen = value;
                            continue;
                        }
                        else if (key.Equals("StringOldtimer", StringComparison.OrdinalIgnoreCase))
                        {
                            StringOldtimer = value;
                            continue;
                        }
                        else if (key.Equals("StringPreRegistration", StringComparison.OrdinalIgnoreCase))
                        {
                            StringPreRegistration = value;
                            continue;
                        }
                        else if (key.Equals("StringDemonstrationVehicle", StringComparison.OrdinalIgnoreCase))
                        {
                            StringDemonstrationVehicle = value;
                            continue;
                        }
                        else if (key.Equals("StringVehicleAgriculturalVehicles", StringComparison.OrdinalIgnoreCase))
                        {
                            // The twelve vehicle-category keys from here on are read by
                            // EnumVehicleMainTypeTranslator, one per branch there.
                            StringVehicleAgriculturalVehicles = value;
                            continue;
                        }
                        else if (key.Equals("StringVehicleBussesAndCoaches", StringComparison.OrdinalIgnoreCase))
                        {
                            StringVehicleBussesAndCoaches = value;
                            continue;
                        }
                        else if (key.Equals("StringVehicleCar", StringComparison.OrdinalIgnoreCase))
                        {
                            StringVehicleCar = value;
                            continue;
                        }
                        else if (key.Equals("StringVehicleConstructionMachines", StringComparison.OrdinalIgnoreCase))
                        {
                            StringVehicleConstructionMachines = value;
                            continue;
                        }
                        else if (key.Equals("StringVehicleForkliftTrucks", StringComparison.OrdinalIgnoreCase))
                        {
                            StringVehicleForkliftTrucks = value;
                            continue;
                        }
                        else if (key.Equals("StringVehicleMotorcycles", StringComparison.OrdinalIgnoreCase))
                        {
                            StringVehicleMotorcycles = value;
                            continue;
                        }
                        else if (key.Equals("StringVehicleMotorHomeAndCaravan", StringComparison.OrdinalIgnoreCase))
                        {
                            StringVehicleMotorHomeAndCaravan = value;
                            continue;
                        }
                        else if (key.Equals("StringVehicleSemiTrailer", StringComparison.OrdinalIgnoreCase))
                        {
                            StringVehicleSemiTrailer = value;
                            continue;
                        }
                        else if (key.Equals("StringVehicleSemiTrailerTruck", StringComparison.OrdinalIgnoreCase))
                        {
                            StringVehicleSemiTrailerTruck = value;
                            continue;
                        }
                        else if (key.Equals("StringVehicleTrailer", StringComparison.OrdinalIgnoreCase))
                        {
                            StringVehicleTrailer = value;
                            continue;
                        }
                        else if (key.Equals("StringVehicleTruckOver7_5t", StringComparison.OrdinalIgnoreCase))
                        {
                            StringVehicleTruckOver7_5t = value;
                            continue;
                        }
                        else if (key.Equals("StringVehicleVansAndTrucksUpTo7_5t", StringComparison.OrdinalIgnoreCase))
                        {
                            StringVehicleVansAndTrucksUpTo7_5t = value;
                            continue;
                        }
                    }
                }

                // The culture's reader and stream are disposed here.
                stringReader.Dispose();
                // The reader's Dispose has already closed this stream, and disposing it again has
                // no further effect.
                stream.Dispose();

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Translates German text into the active culture by finding the German entry's key, then
        /// that key's entry in the active table. Matching ignores case and surrounding spaces.
        /// </summary>
        public static string TranslateWordFromDE(string deWord)
        {
            string key = "";
            // A null word throws here; the exception is not caught.
            deWord = deWord.Trim();

            // For example, take a German line "StringPetrol\tBenzin" and an English line
            // "StringPetrol\tPetrol". The word " benzin " is trimmed to "benzin", matches "Benzin"
            // regardless of case and yields the key StringPetrol, and the second loop then returns
            // "Petrol". Both scans are linear and run on every call.
            foreach (var rawItem in RawItemsDE)
            {
                if (rawItem.value.Equals(deWord, StringComparison.OrdinalIgnoreCase))
                {
                    // The first matching German entry wins when several entries share a text.
                    key = rawItem.name;
                    break;
                }
            }

            // When no German entry matched, key stays empty. The result is then the first active
            // entry with an empty key, or else the trimmed word.
            foreach (var rawItem in RawItems)
            {
                // A key found in the German table but absent from the active one also ends at the
                // final return, so a non-German session gets the German text back.
                if (rawItem.name.Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    // The text is returned as stored, without trimming, so any spaces around it in
                    // the active table reach the caller.
                    return rawItem.value;
                }
            }

            // Returns the trimmed word when nothing matches, so untranslatable words still
            // display.
            return deWord;
        }

        /// <summary>
        /// Translates each item in order. The output has the same length as the input.
        /// </summary>
        public static List<string> TranslateListFromDE(List<string> listDE)
        {
            var ret = new List<string>();
            // A null list throws at this foreach, and a null item throws inside
            // TranslateWordFromDE. In either case no partial list is returned.
            foreach (var item in listDE)
            {
                // Each item repeats both linear scans, so the cost grows with the item count times
                // the table sizes, and duplicate items are translated again each time.
                ret.Add(TranslateWordFromDE(item));
            }

            // The result is a new list, and listDE itself is left unchanged.
            return ret;
        }
    }
}
