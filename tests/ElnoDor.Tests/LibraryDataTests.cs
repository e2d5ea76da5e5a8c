using SolroNex.Shared;
using SolroNex.Shared.Language;

namespace ElnoDor.Tests;

/// <summary>Strings.Load changes static texts, so it runs alone and puts them back.</summary>
[CollectionDefinition(nameof(LibraryStringsTests), DisableParallelization = true)]
public class LibraryStringsCollection { }

/// <summary>The de and en string tables and the translation from German.</summary>
[Collection(nameof(LibraryStringsTests))]
public class LibraryStringsTests
{
    static void WithTable(string culture, Action check)
    {
        var fields = typeof(Strings).GetFields().Where(f => f.FieldType == typeof(string)).ToDictionary(f => f, f => f.GetValue(null));
        var raw = Strings.RawItems.ToList();
        var rawDe = Strings.RawItemsDE.ToList();
        try
        {
            Strings.RawItems.Clear();
            Strings.RawItemsDE.Clear();
            Strings.Load(culture);
            check();
        }
        finally
        {
            foreach (var f in fields) f.Key.SetValue(null, f.Value);
            Strings.RawItems.Clear(); Strings.RawItems.AddRange(raw);
            Strings.RawItemsDE.Clear(); Strings.RawItemsDE.AddRange(rawDe);
        }
    }

    [Fact]
    public void CultureWithoutTableGetsEnglish() => WithTable("fr", () =>
    {
        Assert.Equal("(any)", Strings.StringAny);
        Assert.Equal(("None", "Dealer", "Phone: "), (Strings.StringAirConditionerNone, Strings.StringSellerDealer, Strings.StringPhonenumberCaptionShort));
        Assert.Equal("Trucks over 7.5t", Strings.StringVehicleTruckOver7_5t);
        // German text, matched ignoring case and spaces, umlauts read through UTF-7.
        Assert.Equal("Trucks over 7.5t", Strings.TranslateWordFromDE(" " + Converter.FahrzeugString(EnumVehicleMainType.LkwÜber7_5t) + " "));
        Assert.Equal("Do you want to delete everything?", Strings.TranslateWordFromDE("Möchten Sie alles löschen?"));
        Assert.Equal(new List<string> { "Green", "White", "Saloon", "Kein Eintrag" }, Strings.TranslateListFromDE(new() { "Grün", "Weiß", "Limousine", "Kein Eintrag" }));
        Assert.Equal("Car, Category: All, Make: All", new FilterItem().nameForDisplay);
    });

    [Fact]
    public void GermanTableKeepsGermanTexts() => WithTable("de", () =>
    {
        Assert.Equal(("(beliebig)", "Händler", "Tel.: "), (Strings.StringAny, Strings.StringSellerDealer, Strings.StringPhonenumberCaptionShort));
        Assert.Equal("Sattelzugmaschinen (SZM)", Strings.StringVehicleSemiTrailerTruck);
        Assert.Equal("Grün", Strings.TranslateWordFromDE("grün"));
        Assert.Equal("Pkw, Kategorie: Alles, Hersteller: Alle", new FilterItem().nameForDisplay);
    });
}

/// <summary>The lists the filter pages offer.</summary>
public class LibraryResourceManagerTests
{
    [Fact]
    public void ListsComeFromTheEmbeddedFiles()
    {
        var vehicles = ResourceManager.Fahrzeuge();
        Assert.Contains("Motorräder", vehicles);
        Assert.Contains(Converter.FahrzeugString(EnumVehicleMainType.Sattelzugmaschinen), vehicles);

        Assert.Contains("SUV / Geländewagen", ResourceManager.Kategorien("Pkw"));
        Assert.DoesNotContain("Reisebus", ResourceManager.Kategorien("Pkw"));
        // An unknown type gets every group's entries, each file read once.
        Assert.Single(ResourceManager.Kategorien("unbekannt"), "Reisebus");

        Assert.Contains("Volkswagen", ResourceManager.Hersteller("Pkw"));
        // The makers are keyed by the type's enum name, as FilterItemPage asks for them.
        Assert.Equal(new[] { "MAN", "Mercedes-Benz", "Scania", "Volvo" }, ResourceManager.Hersteller(EnumVehicleMainType.LkwÜber7_5t.ToString()));
        Assert.Single(ResourceManager.Hersteller("unbekannt"), "Böckmann");

        Assert.Equal(new[] { "Golf", "Passat", "Polo", "Tiguan" }, ResourceManager.Modelle("Pkw", "Volkswagen"));
        Assert.Contains("Pferdeanhänger", ResourceManager.Modelle("Anhänger", "Böckmann"));
        // A type whose text is not a model group finds the maker's models in every group.
        Assert.Contains("TGX", ResourceManager.Modelle(Converter.FahrzeugString(EnumVehicleMainType.Sattelzugmaschinen), "MAN"));

        Assert.Contains("Weiß", ResourceManager.Farben());
        Assert.Equal(13, ResourceManager.Farben().Count);

        var lands = ResourceManager.Länder();
        Assert.Equal("", lands[0].Key);
        foreach (var land in new[] { "Deutschland", "Österreich", "Schweiz", "Belgien" })
            Assert.Equal(land, ResourceManager.FromLandKeyToLandText(new UserData { Land = land }.LandAbkürzung));
    }
}
