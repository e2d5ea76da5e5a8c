using SolroNex.Shared;

namespace ElnoDor.Tests;

/// <summary>FilterItem.ToSaveString / fromString: the line every filter travels and is stored as.</summary>
public class LibraryFilterItemTests
{
    [Fact]
    public void SaveLineParsesBackToTheSameFilter()
    {
        // Notizen holds a tab and a newline, and these must survive the one-line save format.
        var f = new FilterItem
        {
            ID = 42, Name = "Golf Diesel", fahrzeug = EnumVehicleMainType.Pkw, hersteller = "Volkswagen",
            land = "D", umkreisPlz = "80331", umkreisKm = 150, preisVon = 5000, preisBis = 20000,
            kilometerVon = 10000, kilometerBis = 150000, leistungVon = 60, leistungBis = 140,
            erstzulassungVonMonat = 3, erstzulassungVonJahr = 2015, erstzulassungBisJahr = 2022,
            seatsFrom = 4, seatsTo = 7, tueren = EnumTueren.Tueren_4_5, unfall = EnumAuswahl.nichtAnzeigen,
            aktualisierte = EnumAuswahl.nurAnzeigen, VAT = EnumMwst.VATIncluded, transmission = EnumTransmission.Manual,
            airConditioner = EnumAirConditioner.Klimaautomatik, typeOfVehicle = EnumTypeOfVehicle.Gebrauchtfahrzeug,
            schadstoffklasse = EnumSchadstoffklasse.Euro6, umweltplakette = EnumUmweltplakette.Grün,
            Status = StatusItem.Inaktiv, PreissenkungMindestens = 500, FilterColor = 3, Filterkategorie = "Kunden",
            Notizen = "Kunde Meier\tanrufen\nmorgen",
        };
        f.kategorie.AddRange(new[] { "Limousine", "Kombi" });
        f.modelle.AddRange(new[] { "Golf", "Passat" });
        f.farben.AddRange(new[] { "Schwarz", "Grau" });
        f.kraffstoffe.AddRange(new[] { EnumFuelType.Diesel, EnumFuelType.Hybrid_DieselElektro });
        f.anbieter.Add(EnumSellerType.Dealer);
        f.Interior.AddRange(new[] { EnumInterior.Vollleder, EnumInterior.Stoff });
        f.Börsen.Add("mobile.de");
        f.Suchen.Add("Standheizung");
        f.Blockieren.Add("Unfall");
        // Every switch and feature in a pattern, so a reader one index off shows.
        var switches = typeof(FilterItem).GetFields().Where(x => x.FieldType == typeof(bool) && x.Name != nameof(FilterItem.filterChanged)).ToList();
        for (int i = 0; i < switches.Count; i++)
            switches[i].SetValue(f, i % 3 == 1);

        var line = f.ToSaveString();
        var back = FilterItem.fromString(line);

        // Writing the parsed filter again must give the identical line.
        Assert.Equal(line, back.ToSaveString());
        foreach (var x in switches)
            Assert.True(Equals(x.GetValue(f), x.GetValue(back)), x.Name);
        Assert.Equal((42L, "Golf Diesel", StatusItem.Inaktiv, "Kunde Meier\tanrufen\nmorgen"), (back.ID, back.Name, back.Status, back.Notizen));
        Assert.Equal(new[] { "Standheizung" }, back.Suchen);
        Assert.Equal(new[] { "Unfall" }, back.Blockieren);
        Assert.Equal(new[] { EnumFuelType.Diesel, EnumFuelType.Hybrid_DieselElektro }, back.kraffstoffe);
        Assert.Equal(("80331", 150, "D"), (back.umkreisPlz, back.umkreisKm, back.land));
        Assert.Equal((EnumTueren.Tueren_4_5, EnumAuswahl.nichtAnzeigen, EnumAuswahl.nurAnzeigen), (back.tueren, back.unfall, back.aktualisierte));
        // Clone writes the same line as the original.
        Assert.Equal(line, f.Clone().ToSaveString());
    }
}
