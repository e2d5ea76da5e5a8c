/*
 * Holds one vehicle listing. fromString fills the public fields from one delimited text line, and
 * read-only properties turn those raw fields into display strings, using "-" or "" when a value is
 * missing. IsUnfall and ErtszulassungDate are worked out on first read and cached in private
 * fields. The static NettoPreisAnzeigen changes how PreisFormatiert shows the price for every
 * instance at once. Sort orders a collection of cars into a new list by one of the EnumCarValue
 * keys.
 */
using SolroNex.Shared.Language;
using SolroNex.Shared.Translators;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SolroNex.Shared
{
    public class Car
    {
        /// <summary>
        /// Static, so it is shared by all cars; when true, PreisFormatiert shows preis divided by
        /// 1.19 whatever mwst says.
        /// </summary>
        public static bool NettoPreisAnzeigen = false;
        public long databaseID;
        public BooleanBesonderheiten extras;
        public string link;
        /// <summary>
        /// Cache for IsUnfall: once set, later changes to beschreibung or besonderheitenString are
        /// not scanned again.
        /// </summary>
        private bool myUnfallChecked = false;
        private bool myIsUnfall = false;
        public string quelle;
        public int preis;
        /// <summary>
        /// Only fromString sets this, and only when aktualisiert is true; otherwise it stays 0.
        /// </summary>
        public int AlterPreis;
        public string erstzulassung;


        /// <summary>
        /// Cache for ErtszulassungDate; it stays null while erstzulassung fails to parse, so the
        /// parse is tried again on every read.
        /// </summary>
        private DateTime? ertszulassungDate = null;
        public string hu;
        public int kilometer;
        public int leistung;
        public string farbe;

        public bool metallic;

        public string tueren;
        public float Hubraum;
        public EnumFuelType fuelType;
        public EnumTransmission transmission;
        public EnumTypeOfVehicle typeOfVehicle;
        public EnumAirConditioner AirConditioner;
        public EnumSchadstoffklasse schadstoffklasse;
        public decimal CO2Kombiniert;
        public EnumUmweltplakette umweltplakette;
        public decimal KraftstoffKombiniert;
        public decimal KraftstoffInnerorts;
        public decimal KraftstoffAusserorts;
        public int Vorbesitzer;
        public EnumSellerType _sellerType;
        public EnumInterior interior;
        public string haendlerSite;
        public bool mwst;
        public bool vb;
        public string kategorie;
        public EnumVehicleMainType fahrzeug;
        public string modell = "";
        public string modellEindeutig = "";
        public string link_First90Sec = "";
        public string plz;
        public string ort;
        public string land;
        public string strasse;
        public string name;
        public string beschreibung = "";
        public string besonderheitenString = "";
        /// <summary>
        /// Splits besonderheitenString on commas, trims each item, drops blank ones and sorts the
        /// rest with the default string comparer. For example " ABS, ,Navi,Klima" gives ["ABS",
        /// "Klima", "Navi"]. Each read builds a new array.
        /// </summary>
        public string[] BesonderheitenList
        {
            get
            {
                char[] seperatorArr = { ',' };
                var items = besonderheitenString.Split(seperatorArr, StringSplitOptions.RemoveEmptyEntries);
                List<string> list = new List<string>();
                foreach (string s in items)
                {
                    // RemoveEmptyEntries keeps whitespace-only items such as " ", so they are
                    // removed here after trimming.
                    if (s.Trim().Equals("") == false)
                    {
                        list.Add(s.Trim());
                    }
                }
                var a = list.ToArray();
                Array.Sort(a);

                return a;
            }
        }

        public List<string> bildUrl = new List<string>();
        public static string keinBildVorlage = "https://media.example/images/kein_bild.png";
        public string hersteller = "";
        public DateTime datum;
        /// <summary>
        /// Stays -1 unless fromString finds field 80, which then overwrites it.
        /// </summary>
        public int FilterID = -1;
        public bool aktualisiert;
        public bool preisAktualisiert;
        /// <summary>
        /// -1 means unknown; EntfernungZumVerkauferString shows "-" for any value of 0 or below.
        /// </summary>
        public int EntfernungZumVerkaufer = -1;
        public List<TelefonItem> telefon = new List<TelefonItem>();
        public string waehrung = "EUR";
        public byte numberOfSeats;
        public string InnenausstattungFarbe = "";
        public bool Selected;

        /// <summary>
        /// On the first read, joins the lowercased beschreibung and besonderheitenString with a
        /// space, looks for the accident phrases below and caches the result. The setter stores a
        /// value and marks it checked, so no scan runs afterwards.
        /// </summary>
        public bool IsUnfall
        {
            get
            {
                if (myUnfallChecked == false)
                {
                    myUnfallChecked = true;
                    // Both strings must be non-null here, because ToLower would throw; their
                    // defaults are "".
                    string text = beschreibung.ToLower() + " " + besonderheitenString.ToLower();
                    if (text.IndexOf("unfallfahrzeug") > -1)
                    {
                        myIsUnfall = true;
                    }
                    else if (text.IndexOf("unfallschaden (nicht repariert)") > -1)
                    {
                        myIsUnfall = true;
                    }
                    else if (text.IndexOf("unfallschaden") > -1)
                    {
                        myIsUnfall = true;
                    }
                    else if (text.IndexOf("unfallauto") > -1)
                    {
                        myIsUnfall = true;
                    }
                    else if (text.IndexOf("unfallwagen") > -1)
                    {
                        myIsUnfall = true;
                    }
                    else if (text.IndexOf("beschädigtes fahrzeug (nicht repariert)") > -1)
                    {
                        myIsUnfall = true;
                    }
                    else if (text.IndexOf("beschädigung (nicht repariert)") > -1)
                    {
                        myIsUnfall = true;
                    }
                }
                return myIsUnfall;
            }
            set 
            {
                myUnfallChecked = true;
                myIsUnfall = value;
            }
        }
        /// <summary>
        /// For 100 seconds after datum, returns link_First90Sec if it is non-empty, otherwise link.
        /// With datum 12:00:00, a read at 12:01:30 gives link_First90Sec and a read at 12:01:41
        /// gives link. The comparison uses local time from DateTime.Now.
        /// </summary>
        public string Url
        {
            get
            {
                if (datum.AddSeconds(100) >= DateTime.Now && !link_First90Sec.Equals(""))
                {
                    return link_First90Sec;
                }
                else
                {
                    return link;
                }
            }
        }
        /// <summary>
        /// Matches quelle case-insensitively against four host names; null or any other value gives
        /// Any.
        /// </summary>
        public EnumSource Source
        {
            get
            {
                if (quelle != null)
                {
                    if (quelle.Equals("mobile.de", StringComparison.OrdinalIgnoreCase))
                    {
                        return EnumSource.Mobile; ;
                    }
                    else if (quelle.Equals("autoscout24.de", StringComparison.OrdinalIgnoreCase))
                    {
                        return EnumSource.Autoscout24;
                    }
                    else if (quelle.Equals("kleinanzeigen.ebay.de", StringComparison.OrdinalIgnoreCase))
                    {
                        return EnumSource.Kleinanzeigen;
                    }
                    else if (quelle.Equals("willhaben.at", StringComparison.OrdinalIgnoreCase))
                    {
                        return EnumSource.willhaben_at;
                    }
                }
                return EnumSource.Any;
            }
        }

        /// <summary>
        /// N0 formats with the current culture and no decimals. For example, with the net flag set,
        /// preis 11900 shows as 10000; with mwst set it gets the " € Mwst" suffix.
        /// </summary>
        public string PreisFormatiert
        {
            get
            {
                if (NettoPreisAnzeigen)
                {
                    return string.Format("{0:N0} €", (preis / 1.19));
                }
                else
                {
                    if (mwst)
                    {
                        return string.Format("{0:N0} € Mwst", preis);
                    }
                    else
                    {
                        return string.Format("{0:N0} €", preis);
                    }
                }
            }
        }
        public string erstzulassungFormatiert
        {
            get
            {
                if (erstzulassung == null)
                {
                    return "";
                }
                else
                {
                    return erstzulassung;
                }
            }
        }

        /// <summary>
        /// Parses erstzulassung with the current culture; null or unparsable text gives null. In
        /// Sort, ascending order puts these nulls first.
        /// </summary>
        public DateTime? ErtszulassungDate
        {
            get
            {

                if (ertszulassungDate != null)
                {
                    return ertszulassungDate.Value;
                }
                if (DateTime.TryParse(erstzulassung, out DateTime d))
                {
                    ertszulassungDate = d;
                }
                if (ertszulassungDate != null)
                {
                    return ertszulassungDate.Value;
                }
                return null;
            }
        }
        public string KilometerString
        {
            get
            {
                // de-DE uses "." as the thousands separator, so 123456 becomes "123.456 KM".
                return kilometer.ToString("N0", CultureInfo.GetCultureInfo("de-DE")) + " KM";
            }
        }
        public string LeistungString
        {
            get
            {
                // Converts with 1.36 PS per kW. This rounds while leistungPs truncates, so 110 kW
                // gives "150 PS" here but 149 from leistungPs.
                return leistung.ToString() + " kW / " + Math.Round(leistung * 1.36) + " PS";
            }
        }
        public int leistungPs
        {
            get
            {
                return (int)(leistung * 1.36);
            }
        }
        public string farbeString
        {
            get
            {
                // A null or empty farbe gives "" and is not passed to the translator.
                if (farbe != null)
                {
                    if (farbe.Length > 0)
                    {
                        return Strings.TranslateWordFromDE(farbe);
                    }
                }
                return "";
            }
        }
        public string HubraumString
        {
            get
            {
                // Zero or below counts as unknown; the float is printed with the current culture.
                if (Hubraum > 0)
                {
                    return Hubraum.ToString() + " cm³";
                }
                else
                {
                    return "-";
                }
            }
        }
        public string fuelTypeString
        {
            get
            {
                // Any is treated as unknown and shown as "-"; other values are passed to the
                // translator type.
                if (fuelType == EnumFuelType.Any)
                {
                    return "-";
                }
                return new EnumFuelTypeTranslator(fuelType).ToString();
            }
        }
        public string transmissionString
        {
            get
            {
                if (transmission == EnumTransmission.Any)
                {
                    return "-";
                }
                return new EnumTransmissionTranslator(transmission).ToString();
            }
        }
        public string typeOfVehicleString
        {
            get
            {
                if (typeOfVehicle == EnumTypeOfVehicle.Any)
                {
                    return "-";
                }
                return new EnumTypeOfVehicleTranslator(typeOfVehicle).ToString();
            }
        }
        public string AirConditionerString
        {
            get
            {
                if (AirConditioner == EnumAirConditioner.Any)
                {
                    return "-";
                }
                return new EnumAirConditionerTranslator(AirConditioner).ToString();
            }
        }
        public string schadstoffklasseString
        {
            get
            {
                if (schadstoffklasse == EnumSchadstoffklasse.Any)
                {
                    return "-";
                }
                // Uses the raw enum name, with no translator, unlike the other enum strings.
                return schadstoffklasse.ToString();
            }
        }
        public string CO2KombiniertString
        {
            get
            {
                // A value of 0 counts as not given.
                if (CO2Kombiniert == 0)
                {
                    return "-";
                }
                return CO2Kombiniert.ToString();
            }
        }
        public string umweltplaketteString
        {
            get
            {
                if (umweltplakette == EnumUmweltplakette.Any)
                {
                    return "-";
                }
                return umweltplakette.ToString();
            }
        }

        public string VorbesitzerString
        {
            get
            {
                if (Vorbesitzer == 0)
                {
                    return "-";
                }
                return Vorbesitzer.ToString();
            }
        }

        public string KraftstoffKombiniertString
        {
            get
            {
                if (KraftstoffKombiniert == 0)
                {
                    return "-";
                }
                // Formats with one decimal and a German comma, so 6.48 becomes "6,5 l/100km".
                return KraftstoffKombiniert.ToString("N1", CultureInfo.GetCultureInfo("de-DE")) + " l/100km";
            }
        }
        public string KraftstoffInnerortsString
        {
            get
            {
                if (KraftstoffInnerorts == 0)
                {
                    return "-";
                }
                return KraftstoffInnerorts.ToString("N1", CultureInfo.GetCultureInfo("de-DE")) + " l/100km";
            }
        }
        public string KraftstoffAusserortsString
        {
            get
            {
                if (KraftstoffAusserorts == 0)
                {
                    return "-";
                }
                return KraftstoffAusserorts.ToString("N1", CultureInfo.GetCultureInfo("de-DE")) + " l/100km";
            }
        }
        public EnumSellerType sellerType
        {
            get
            {
                return _sellerType;
            }
            set
            {
                _sellerType = value;
            }
        }
        public string interiorString
        {
            get
            {
                if (interior == EnumInterior.Any)
                {
                    return "-";
                }
                return new EnumInteriorTranslator(interior).ToString();
            }
        }
        /// <summary>
        /// Falls back to the shared placeholder image URL when the listing has no images.
        /// </summary>
        public string ErstesBildUrl
        {
            get
            {
                if (bildUrl.Count > 0)
                {
                    return bildUrl[0];
                }
                else
                {
                    return keinBildVorlage;
                }
            }
        }

        /// <summary>
        /// Returns null when there are no phone entries; otherwise uses only the first entry.
        /// </summary>
        public string ErsteTelefonnummer
        {
            get
            {
                if (telefon.Count > 0)
                {
                    return telefon[0].ToCallString();
                }
                return null;
            }
        }
        public string herstellerModellString
        {
            get
            {
                return hersteller + " " + modell;
            }
        }
        public string kategorieString
        {
            get
            {
                return kategorie;
            }
        }
        /// <summary>
        /// Builds land-plz ort, for example "DE-80331 München"; returns "" whenever ort is null,
        /// even if land and plz are set.
        /// </summary>
        public string ortString
        {
            get
            {
                if (ort != null)
                {
                    return land + "-" + plz + " " + ort;
                }
                else
                {
                    return "";
                }
            }
        }

        public string EntfernungZumVerkauferString
        {
            get
            {
                if (EntfernungZumVerkaufer > 0)
                {
                    return EntfernungZumVerkaufer.ToString() + " km";
                }
                else
                {
                    return "-";
                }
            }
        }

        /// <summary>
        /// True when the listing was not flagged as updated in its source line.
        /// </summary>
        public bool NeuesFahrzeug
        {
            get
            {
                return !aktualisiert;
            }
        }
        public string InnenausstattungFarbeString
        {
            get
            {
                // InnenausstattungFarbe must not be null here, or Equals throws; fromString always
                // assigns it a string.
                if (InnenausstattungFarbe.Equals(""))
                {
                    return "-";
                }
                else
                {
                    return Strings.TranslateWordFromDE( InnenausstattungFarbe);
                }
            }
        }
        public bool ContactdataAvailable
        {
            get
            {
                // link must be non-null; an empty link counts as no contact data.
                return !link.Equals("");
            }
        }

        /// <summary>
        /// Keeps the raw input line passed to fromString, before its wrapper characters are cut
        /// off.
        /// </summary>
        public string CarBufferString = "";

        /// <summary>
        /// Builds a car from one line of positional fields. Indices up to 74 are read
        /// unconditionally, so a line with fewer than 75 fields throws IndexOutOfRangeException.
        /// Fields 79 to 81 are optional, and fields not listed here are ignored. tryParseInt and
        /// tryParseBoolean fall back to 0 or false, but the Parse calls throw on bad text.
        /// </summary>
        public static Car fromString(string zeile)
        {
            Car x = new Car();
            x.CarBufferString = zeile;
            // The first two and the last two characters are cut off, so a line "xxA|:|Bxx" becomes
            // "A|:|B".
            zeile = zeile.Substring(2, zeile.Length - 2);
            zeile = zeile.Substring(0, zeile.Length - 2);
            // None keeps empty fields, so every field stays at its fixed position.
            string[] arr = zeile.Split(new string[] { "|:|" }, StringSplitOptions.None);
            x.modell = arr[2];
            x.link_First90Sec = arr[3];
            x.beschreibung = arr[4];
            x.besonderheitenString = arr[5];
            x.link = arr[6];
            x.quelle = arr[7];
            // An empty or non-numeric price leaves preis at 0.
            if (arr[8].Length > 0)
            {
                x.preis = tryParseInt(arr[8]);
            }
            x.erstzulassung = arr[9];
            x.hu = arr[10];
            // Dots are removed first, so "123.456" parses as 123456.
            x.kilometer = tryParseInt(arr[12].Replace(".", ""));
            x.leistung = tryParseInt(arr[13]);
            // For example "Schwarz Metallic" sets metallic and keeps only the first word,
            // "Schwarz", as farbe.
            if (arr[15].ToLower().IndexOf("metallic") > -1)
            {
                x.metallic = true;
                x.farbe = arr[15].Split(' ')[0];
            }
            else
            {
                x.metallic = false;
                x.farbe = arr[15];
            }
            x.tueren = arr[16];
            x.haendlerSite = arr[21];
            x.mwst = (tryParseBoolean(arr[22]));
            x.vb = tryParseBoolean(arr[23]);
            x.hersteller = arr[24];
            x.kategorie = arr[25];
            x.aktualisiert = tryParseBoolean(arr[26]);
            // Fields 27 and 28 are read only for updated listings: 27 equal to 1 marks a price
            // change, and 28 holds the old price.
            if (x.aktualisiert)
            {
                if (tryParseInt(arr[27]) == 1)
                {
                    x.preisAktualisiert = true;
                }
                x.AlterPreis = tryParseInt(arr[28]);
            }
            // The date here and the decimals below are parsed with Client.culture, so the field
            // text must match that culture's format or the parse throws.
            x.datum = DateTime.Parse(arr[31], Client.culture);
            x.land = arr[32];
            x.plz = arr[33];
            x.ort = arr[34];
            x.strasse = arr[35];
            x.name = arr[36];
            // Each phone entry is separated by ";" and holds type:country:area code:number, for
            // example "0:49:089:123456". Entries with fewer than four parts are skipped. A type
            // other than "0" or "1" leaves typ at its default. owner links the entry back to this
            // car.
            foreach (string s in arr[37].Split(';'))
            {
                string[] seperator = s.Split(':');
                if (seperator.Length > 3)
                {
                    TelefonItem i = new TelefonItem();
                    if (seperator[0].Equals("0"))
                    {
                        i.typ = Telefontyp.Telefon;
                    }
                    else if (seperator[0].Equals("1"))
                    {
                        i.typ = Telefontyp.Fax;
                    }
                    i.land = seperator[1];
                    i.vorwahl = seperator[2];
                    i.nummer = seperator[3];
                    i.owner = x;
                    x.telefon.Add(i);
                }
            }

            // Image URLs are separated by a single "|" and empty pieces are dropped; this does not
            // clash with the "|:|" field separator, which was already split off.
            foreach (string s in arr[38].Split('|'))
            {
                if (s.Length > 0)
                {
                    x.bildUrl.Add(s);
                }
            }
            x.Hubraum = float.Parse(arr[40], Client.culture);
            x.KraftstoffKombiniert = decimal.Parse(arr[46], Client.culture);
            x.KraftstoffInnerorts = decimal.Parse(arr[47], Client.culture);
            x.KraftstoffAusserorts = decimal.Parse(arr[48], Client.culture);
            x.CO2Kombiniert = decimal.Parse(arr[49], Client.culture);
            x.InnenausstattungFarbe = arr[51];
            // Numeric codes are parsed as int, then narrowed to byte or short before the enum
            // cast; the narrowing keeps only the low bits, so 257 becomes 1 as a byte.
            x.transmission = (EnumTransmission)((byte)int.Parse(arr[52]));
            x.sellerType = (EnumSellerType)((byte)int.Parse(arr[53]));
            x.numberOfSeats = byte.Parse(arr[54]);
            x.schadstoffklasse = (EnumSchadstoffklasse)((short)int.Parse(arr[55]));
            x.umweltplakette = (EnumUmweltplakette)((short)int.Parse(arr[56]));
            x.Vorbesitzer = int.Parse(arr[61]);
            x.typeOfVehicle = (EnumTypeOfVehicle)((byte)int.Parse(arr[62]));
            x.AirConditioner = (EnumAirConditioner)((byte)int.Parse(arr[70]));
            x.fuelType = (EnumFuelType)((byte)int.Parse(arr[71]));
            x.databaseID = long.Parse(arr[73]);
            x.interior = (EnumInterior)((byte)int.Parse(arr[74]));

            // Field 79 holds a Base64 UTF-8 description that replaces field 4, with "\n\r" pairs
            // turned into "\n"; text that is not valid Base64 throws.
            if (arr.Length > 79)
            {
                // z.B.Erweiterte Beschreibung
                x.beschreibung = Encoding.UTF8.GetString(Convert.FromBase64String(arr[79])).Replace("\n\r", "\n");
            }
            if (arr.Length > 80)
            {
                // If parsing fails, TryParse sets FilterID to 0, not -1.
                int.TryParse(arr[80],out x.FilterID);
            }
            if (arr.Length > 81)
            {
                x.modellEindeutig = arr[81];
            }
            return x;
        }

        /// <summary>
        /// Any failure, such as empty text, non-numeric text or an out-of-range value, gives 0.
        /// </summary>
        private static int tryParseInt(string value)
        {
            try
            {
                return int.Parse(value);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Strips every "-" and then treats a number above 0 as true: "-1" becomes "1" and gives
        /// true, while "0", "" and non-numeric text give false.
        /// </summary>
        private static bool tryParseBoolean(string value)
        {
            try
            {
                value = value.Replace("-", "");
                if (int.Parse(value) > 0)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Maps true and false to "1" and "0", which tryParseBoolean reads back as true and false.
        /// </summary>
        private static string toIntString(bool val)
        {
            if (val)
            {
                return "1";
            }
            else
            {
                return "0";
            }
        }
        /// <summary>
        /// Sort keys for Sort; most come in ascending and descending pairs.
        /// </summary>
        public enum EnumCarValue : int
        {
            Hersteller = 0,
            PreisAbsteigend = 1,
            PreisAufsteigend = 2,
            KilometerAufsteigend = 3,
            KilometerAbsteigend = 4,
            LeistungAufsteigend = 5,
            LeistungAbsteigend = 6,
            ErstzulassungAufsteigend = 7,
            ErstzulassungAbsteigend = 8,
            AeltesteInserateZuerst = 9,
            NeusteInserateZuerst = 10,
            PostleitzahlAufsteigend = 11,
            PostleitzahlAbsteigend = 12,
            Farbe = 13,
            Kraftstoff = 14,
            Getriebe = 15,
        }

        /// <summary>
        /// Returns a new list and leaves the input collection unchanged. OrderBy is stable, so ties
        /// keep their input order. Strings compare with the default comparer, so plz sorts as text,
        /// where "01067" comes before "80331". Kraftstoff and Getriebe sort by the enum's numeric
        /// value, not its translated text.
        /// </summary>
        public static List<Car> Sort(ObservableCollection<Car> list, Car.EnumCarValue sortBy)
        {
            switch (sortBy)
            {
                case Car.EnumCarValue.Hersteller:
                    return list.OrderBy(x => x.hersteller).ToList();
                case Car.EnumCarValue.PreisAbsteigend:
                    return list.OrderByDescending(x => x.preis).ToList();
                case Car.EnumCarValue.PreisAufsteigend:
                    return list.OrderBy(x => x.preis).ToList();
                case Car.EnumCarValue.KilometerAufsteigend:
                    return list.OrderBy(x => x.kilometer).ToList();
                case Car.EnumCarValue.KilometerAbsteigend:
                    return list.OrderByDescending(x => x.kilometer).ToList();
                case Car.EnumCarValue.LeistungAufsteigend:
                    return list.OrderBy(x => x.leistung).ToList();
                case Car.EnumCarValue.LeistungAbsteigend:
                    return list.OrderByDescending(x => x.leistung).ToList();
                case Car.EnumCarValue.ErstzulassungAufsteigend:
                    return list.OrderBy(x => x.ErtszulassungDate).ToList();
                case Car.EnumCarValue.ErstzulassungAbsteigend:
                    return list.OrderByDescending(x => x.ErtszulassungDate).ToList();
                case Car.EnumCarValue.AeltesteInserateZuerst:
                    return list.OrderBy(x => x.datum).ToList();
                case Car.EnumCarValue.NeusteInserateZuerst:
                    return list.OrderByDescending(x => x.datum).ToList();
                case Car.EnumCarValue.PostleitzahlAufsteigend:
                    return list.OrderBy(x => x.plz).ToList();
                case Car.EnumCarValue.PostleitzahlAbsteigend:
                    return list.OrderByDescending(x => x.plz).ToList();
                case Car.EnumCarValue.Farbe:
                    return list.OrderBy(x => x.farbe).ToList();
                case Car.EnumCarValue.Kraftstoff:
                    return list.OrderBy(x => x.fuelType).ToList();
                case Car.EnumCarValue.Getriebe:
                    return list.OrderBy(x => x.transmission).ToList();

                // Any value not listed in EnumCarValue returns null instead of a list.
                default:
                    return null;
            }
        }
    }
}
