using SolroNex.DistanceCalculator;
using SolroNex.Shared;

namespace ElnoDor.Tests;

/// <summary>The distance to the seller, from the embedded postal code tables.</summary>
public class LibraryCalculatorTests
{
    static readonly Calculator calc = new Calculator();

    [Fact]
    public void DistanceWithinOneCountryInWholeKilometres()
    {
        // Berlin to München is about 505 km as the crow flies.
        Assert.InRange(calc.CalculateDistance("D", "10115", "D", "80331"), 500, 510);
        // The user's country text gives the table code: Wien to Salzburg, about 251 km.
        var user = new UserData { Land = "Österreich", Plz = "1010" };
        Assert.InRange(calc.CalculateDistance(user.LandAbkürzung, user.Plz, "AT", "5020"), 245, 255);
        // Each table is found by the code the cars carry.
        foreach (var (land, plz) in new[] { ("D", "80331"), ("AT", "8010"), ("CH", "8001"), ("BE", "9000") })
            Assert.NotNull(calc.GetKoordinaten(land, plz));
    }

    [Fact]
    public void SamePostalCodeOtherCountryOrUnknownCode()
    {
        Assert.Equal(5, calc.CalculateDistance("D", "80331", "D", "80331"));
        Assert.Equal(-1, calc.CalculateDistance("D", "80331", "AT", "1010"));
        Assert.Equal(-1, calc.CalculateDistance("BE", "1000", "AT", "1000"));
        Assert.Equal(-1, calc.CalculateDistance("D", "80331", "D", "99999"));
        Assert.Equal(-1, calc.CalculateDistance("CH", "8001", "CH", "800"));
        Assert.Equal(-1, calc.CalculateDistance("F", "75001", "F", "69001"));
    }
}
