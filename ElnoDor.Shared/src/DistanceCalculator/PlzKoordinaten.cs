/*
 * Holds one postal code with its latitude (Breite) and longitude (Lenge) in degrees.
 */
namespace SolroNex.DistanceCalculator
{
    public class PlzKoordinaten
    {
        public string PLZ;
        public double Lenge;
        public double Breite;
    }
}
