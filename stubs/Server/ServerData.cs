// Part of the search server replacement (see Program.cs): what server.json holds, and the match
// of one listing against one filter.
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using SolroNex.Shared;

namespace ElnoDor.Server
{
    public class ServerData
    {
        public string PayUrl = "https://server.example/bezahlen";
        public long NextFilterID = 1;
        // Bytes of the feed file already read.
        public long FeedOffset;
        public List<Account> Accounts = new List<Account>();
    }

    public class Account
    {
        public string Username = "";
        public string Password = "";
        public string Vorname = "";
        public string Name = "";
        public string Strasse = "";
        public string Plz = "";
        public string Ort = "";
        public string Land = "";
        public string Telefon = "";
        public string Kundennummer = "";
        public string RegisteredByDevice = "";
        // The licence runs while PayTo lies ahead.
        public DateTime PayTo;
        public ClientTyp LicenseType = ClientTyp.Gold;
        // Gold access as the licence page describes it: 60 search filters, 150 vehicles stored.
        public int MaxCars = 150;
        public int MaxFilters = 60;
        public bool BetaTester;
        public bool Gesperrt;
        public bool ContactDataRemoved;
        public bool PaymentPending;
        public bool CanConnectIfExpired = true;
        // Base64 licence commands as KonfigurationManager reads them.
        public string Konfiguration = "";
        public long FilterChangedIndex;
        public long FoundCarsChangedIndex;
        public long ParkingCarsChangedIndex;
        // FilterItem save lines and Car lines.
        public List<string> Filters = new List<string>();
        public List<string> FoundCars = new List<string>();
        public List<string> ParkedCars = new List<string>();
        // The device that logged in last; any other one sees OtherClientOnline.
        public string ActiveDevice = "";
        public Dictionary<string, DeviceState> Devices = new Dictionary<string, DeviceState>();

        [JsonIgnore]
        public bool LicenceRuns
        {
            get { return PayTo > DateTime.Now && !Gesperrt; }
        }
    }

    public class DeviceState
    {
        public string Token = "";
        public bool Online;
        public DateTime LastSeen;
        public string Device = "";
        public string OSVersion = "";
        public string Modell = "";
        public string ClientVersion = "";
        // Found cars (databaseID) this device has not read yet.
        public List<long> NewCars = new List<long>();
    }

    public static class Matcher
    {
        /// <summary>
        /// Vehicle type, category, maker, models, price, mileage, first registration year, power,
        /// fuel, full-text search and block words; an unset criterion lets every listing pass.
        /// </summary>
        public static bool Matches(FilterItem f, Car c)
        {
            if (f.typeOfVehicle != EnumTypeOfVehicle.Any && f.typeOfVehicle != c.typeOfVehicle)
            {
                return false;
            }
            if (f.kategorie.Count > 0 && !f.kategorie.Contains(c.kategorie, StringComparer.OrdinalIgnoreCase))
            {
                return false;
            }
            if (f.hersteller != "" && !f.hersteller.Equals(c.hersteller, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (f.modelle.Count > 0 && !f.modelle.Contains(c.modell, StringComparer.OrdinalIgnoreCase) && !f.modelle.Contains(c.modellEindeutig, StringComparer.OrdinalIgnoreCase))
            {
                return false;
            }
            if (!InRange(c.preis, f.preisVon, f.preisBis) || !InRange(c.kilometer, f.kilometerVon, f.kilometerBis) || !InRange(c.leistung, f.leistungVon, f.leistungBis))
            {
                return false;
            }
            if (!InRange(Year(c.erstzulassung), f.erstzulassungVonJahr, f.erstzulassungBisJahr))
            {
                return false;
            }
            if (f.kraffstoffe.Count > 0 && !f.kraffstoffe.Contains(EnumFuelType.Any) && !f.kraffstoffe.Contains(c.fuelType))
            {
                return false;
            }
            if ((f.farben.Count > 0 && !f.farben.Contains(c.farbe, StringComparer.OrdinalIgnoreCase))
                || (f.anbieter.Count > 0 && !f.anbieter.Contains(c.sellerType))
                || (f.Interior.Count > 0 && !f.Interior.Contains(c.interior))
                || (f.Börsen.Count > 0 && !f.Börsen.Contains(c.quelle, StringComparer.OrdinalIgnoreCase)))
            {
                return false;
            }
            string text = (c.hersteller + " " + c.modell + " " + c.beschreibung + " " + c.besonderheitenString).ToLower();
            Func<string, bool> contains = word => text.Contains(word.ToLower());
            if (f.Suchen.Count > 0 && (f.UNDSuchen ? !f.Suchen.All(contains) : !f.Suchen.Any(contains)))
            {
                return false;
            }
            if (f.Blockieren.Count > 0 && (f.UNDBlockeren ? f.Blockieren.All(contains) : f.Blockieren.Any(contains)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The comparable listings of a car: its vehicle type, maker and model, first registration
        /// one year around it, mileage and price a quarter around them.
        /// </summary>
        public static FilterItem Combine(FilterItem saved, Car c)
        {
            FilterItem f = saved.Clone();
            f.typeOfVehicle = c.typeOfVehicle;
            f.hersteller = c.hersteller;
            f.modelle = new List<string> { c.modell };
            f.kategorie.Clear();
            f.kraffstoffe.Clear();
            f.Suchen.Clear();
            f.Blockieren.Clear();
            f.leistungVon = 0;
            f.leistungBis = 0;
            int year = Year(c.erstzulassung);
            f.erstzulassungVonMonat = 0;
            f.erstzulassungBisMonat = 0;
            f.erstzulassungVonJahr = year > 0 ? year - 1 : 0;
            f.erstzulassungBisJahr = year > 0 ? year + 1 : 0;
            f.kilometerVon = c.kilometer * 3 / 4;
            f.kilometerBis = c.kilometer * 5 / 4;
            f.preisVon = c.preis * 3 / 4;
            f.preisBis = c.preis * 5 / 4;
            return f;
        }

        private static bool InRange(int value, int von, int bis)
        {
            return (von == 0 || value >= von) && (bis == 0 || value <= bis);
        }

        // The four-digit year of "03/2015" or "2015"; 0 when there is none.
        private static int Year(string erstzulassung)
        {
            Match m = Regex.Match(erstzulassung ?? "", @"\d{4}");
            return m.Success ? int.Parse(m.Value) : 0;
        }
    }
}
