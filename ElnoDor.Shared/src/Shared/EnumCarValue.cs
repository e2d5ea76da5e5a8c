/*
 * Names the fields of a vehicle record, from entries such as Number, Time and Host, through price
 * and registration data, to the ex-prefixed equipment flags. Members take their values from zero
 * in declaration order, so inserting or reordering a member shifts the integer value of every
 * member after it.
 */
using System;

namespace SolroNex.Shared
{
    public enum EnumCarValue
    {
        Number,
        Time,
        ID,
        Host,
        Sender,
        Seen,
        Filtername,
        Quelle,
        Anbieter,
        Kategorie,
        Hersteller,
        Modell,
        Preis,
        Erstzulassung,
        Kilometerstand,
        Leistung,
        Farbe,
        HU,
        Türen,
        Treibstoff,
        exAutomatik,
        exAlufelgen,
        exKlimaanlage,
        exLeder,
        exNavi,
        exAllrad,
        exUnfall,
        exMst,
        exMetallic,
        Telefon,
        Neu,
        Fahrzeug,
        NettoPreis,
        AlterPreis,
        Plz,
        Kommentar,
        Distance,
        Hubraum,
        NumberOfSeats,
        Type,
        Image,
        Description,
        Contact,
        Source,
        Debug,
        WithoutPhoneNumber
    }
}
