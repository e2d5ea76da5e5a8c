/*
 * Holds a user's country and postal code. LandAbkürzung maps four German country names to short
 * codes by exact, case-sensitive match and returns an empty string for any other name.
 */
namespace SolroNex.Shared
{
    public class UserData
    {
        public string Land { get; set; }
        public string Plz { get; set; }

        public string LandAbkürzung
        {
            get
            {
                if (this.Land == "Deutschland") return "D";
                if (this.Land == "Österreich") return "AT";
                if (this.Land == "Schweiz") return "CH";
                if (this.Land == "Belgien") return "BE";

                return "";
            }
        }
    }
}
