using SolroNex.Shared;

namespace ElnoDor.Tests;

/// <summary>Car.fromString: the listing line every found and parked car is read from.</summary>
public class LibraryCarTests
{
    /// <summary>A server line: two wrapper characters each side, fields joined by "|:|".</summary>
    static string Line(int count, Dictionary<int, string> values)
    {
        // Any field not given is "0".
        var f = new string[count];
        for (int i = 0; i < count; i++)
            f[i] = values.TryGetValue(i, out var v) ? v : "0";
        return "{{" + string.Join("|:|", f) + "}}";
    }

    static Dictionary<int, string> Fields() => new()
    {
        [2] = "Golf", [4] = "kurz", [5] = "Sitzheizung, Navigationssystem,", [6] = "https://listing.example/1",
        [7] = "mobile.de", [8] = "12500", [9] = "03/2018", [12] = "85.000", [13] = "110",
        [15] = "Schwarz Metallic", [16] = "4/5", [22] = "1", [23] = "-0", [24] = "Volkswagen",
        [25] = "Limousine", [26] = "1", [27] = "1", [28] = "13900", [31] = "14.12.2026 09:30:00",
        [32] = "D", [33] = "80331", [34] = "München", [37] = "0:+49:089:123456;1:+49:089:654321;2:+49",
        [38] = "https://img.example/1.jpg|https://img.example/2.jpg|", [40] = "1968",
        [46] = "4,5", [47] = "5,6", [48] = "3,9", [49] = "118,5", [51] = "Stoff", [52] = "2",
        [53] = "1", [54] = "5", [55] = "6", [56] = "4", [61] = "2", [62] = "6", [70] = "2", [71] = "3",
        [73] = "4711", [74] = "3",
        [79] = TestServer.Base64("Lang\n\rBeschreibung"), [80] = "17", [81] = "golf-vii",
    };

    [Fact]
    public void FullListingLineFillsEveryField()
    {
        // 82 fields, so fields 79–81 (long text, filter id, unique model) are read as well.
        var car = Car.fromString(Line(82, Fields()));

        Assert.Equal("Volkswagen Golf", car.herstellerModellString);
        Assert.Equal(("Limousine", "mobile.de", EnumSource.Mobile), (car.kategorie, car.quelle, car.Source));
        Assert.Equal((12500, 13900, 85000, 110), (car.preis, car.AlterPreis, car.kilometer, car.leistung));
        Assert.True(car.metallic);
        Assert.Equal("Schwarz", car.farbe);
        Assert.Equal((true, false, true, true), (car.mwst, car.vb, car.aktualisiert, car.preisAktualisiert));
        Assert.Equal(new DateTime(2026, 12, 14, 9, 30, 0), car.datum);
        Assert.Equal("D-80331 München", car.ortString);
        // Field 5 has a trailing comma and lists Sitzheizung first. The list has no empty entry
        // and comes out ordered.
        Assert.Equal(new[] { "Navigationssystem", "Sitzheizung" }, car.BesonderheitenList);

        // The entry with too few parts is skipped; the call string drops the area code's 0.
        Assert.Equal(2, car.telefon.Count);
        Assert.Equal((Telefontyp.Telefon, Telefontyp.Fax), (car.telefon[0].typ, car.telefon[1].typ));
        // From "0:+49:089:123456": "+49" + "89" + "123456".
        Assert.Equal("+4989123456", car.ErsteTelefonnummer);
        Assert.Same(car, car.telefon[0].owner);

        // The trailing "|" of field 38 adds no empty URL.
        Assert.Equal(new[] { "https://img.example/1.jpg", "https://img.example/2.jpg" }, car.bildUrl);
        Assert.Equal(1968f, car.Hubraum);
        Assert.Equal((4.5m, 5.6m, 3.9m, 118.5m), (car.KraftstoffKombiniert, car.KraftstoffInnerorts, car.KraftstoffAusserorts, car.CO2Kombiniert));
        Assert.Equal((EnumTransmission.Manual, EnumSellerType.Dealer, EnumFuelType.Diesel), (car.transmission, car.sellerType, car.fuelType));
        Assert.Equal((EnumTypeOfVehicle.Gebrauchtfahrzeug, EnumAirConditioner.Klimaautomatik, EnumInterior.Stoff), (car.typeOfVehicle, car.AirConditioner, car.interior));
        Assert.Equal((EnumSchadstoffklasse.Euro6, EnumUmweltplakette.Grün, 2, (byte)5), (car.schadstoffklasse, car.umweltplakette, car.Vorbesitzer, car.numberOfSeats));
        Assert.Equal((4711L, 17, "golf-vii"), (car.databaseID, car.FilterID, car.modellEindeutig));
        // Field 79 decodes to "Lang\n\rBeschreibung"; the "\r" is dropped.
        Assert.Equal("Lang\nBeschreibung", car.beschreibung);
    }

    [Fact]
    public void ShortLineKeepsDefaultsOfOptionalAndUpdateFields()
    {
        var f = Fields();
        f[15] = "Rot";
        f[26] = "0";
        // Only 79 fields: description stays field 4, FilterID -1 and modellEindeutig empty. Field
        // 26 "0" keeps AlterPreis 0 although field 28 holds 13900.
        var car = Car.fromString(Line(79, f));

        Assert.False(car.metallic);
        Assert.Equal("Rot", car.farbe);
        Assert.Equal((false, 0), (car.preisAktualisiert, car.AlterPreis));
        Assert.Equal(("kurz", -1, ""), (car.beschreibung, car.FilterID, car.modellEindeutig));
    }

    [Fact]
    public void FullTextAbsIsAWordOfItsOwn()
    {
        // "Abstandstempomat" starts with "Abs" but is not ABS; only the separate word "ABS" in the
        // second text counts.
        Assert.False(new BooleanBesonderheiten("Abstandstempomat, Sitzheizung", "Gepflegt", "Golf").ABS);
        Assert.True(new BooleanBesonderheiten("Sitzheizung", "ABS, Klima", "Golf").ABS);
    }
}
