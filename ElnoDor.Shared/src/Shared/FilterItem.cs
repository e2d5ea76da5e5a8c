/*
 * Holds one saved vehicle-search filter and converts it to and from a single tab-separated text
 * line. The filter covers vehicle type, categories, make, models, numeric ranges, enum choices and
 * a long list of equipment flags. ToSaveString writes 49 columns in a fixed order, and column 1 is
 * a ';'-separated list of 0/1 flags. fromString reads the same columns back by position, so the
 * two methods must always change together, and Clone relies on that round trip. Most state sits in
 * public fields that raise no events, so callers use AfterUpdated to refresh the bound display
 * summaries.
 */
using Microsoft.Maui.Storage;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text;

using SolroNex.Shared.Language;
using SolroNex.Shared.Translators;

namespace SolroNex.Shared;

public class FilterItem : INotifyPropertyChanged
{
    /// <summary>
    /// Stays -1 until a value is assigned or loaded. It is saved as column 31 and read back with
    /// long.Parse.
    /// </summary>
    public long ID = -1;

    /// <summary>
    /// Saved as column 47. It is true for a newly constructed filter, and fromString always
    /// overwrites it from the line.
    /// </summary>
    public bool MobileDeviceSearchActive = true;

    /// <summary>
    /// Backing field for Name, saved as column 6. fromString assigns it directly, so loading raises
    /// no Name event.
    /// </summary>
    private string name = "";

    /// <summary>
    /// Saved as column 38 as a byte. In nameForDisplay the Any value is shown as the translated
    /// "Fahrzeug: Alle".
    /// </summary>
    public EnumVehicleMainType fahrzeug = EnumVehicleMainType.Pkw;

    /// <summary>
    /// Saved as column 8, with each entry followed by ';'. An entry that contains ';' or a tab
    /// would split or shift columns on reload, and empty entries are dropped when loading.
    /// </summary>
    public List<string> kategorie = new List<string>();

    public string hersteller = "";

    /// <summary>
    /// Saved as column 13 in the same ';'-terminated form as kategorie. ModelsForDisplay shows
    /// these entries untranslated.
    /// </summary>
    public List<string> modelle = new List<string>();

    /// <summary>
    /// Saved as column 43 through the Converter helpers. The empty column 40 next to anbieter holds
    /// a position only.
    /// </summary>
    public List<EnumFuelType> kraffstoffe = new List<EnumFuelType>();

    /// <summary>
    /// Saved as column 3 as ';'-terminated entries. Empty pieces produced by the trailing ';' are
    /// skipped on load.
    /// </summary>
    public List<string> farben = new List<string>();

    /// <summary>
    /// Saved as column 39 through Converter.FromEnumSellerType_ToFilterItemSaveString and read back
    /// with the matching Converter method.
    /// </summary>
    public List<EnumSellerType> anbieter = new List<EnumSellerType>();

    /// <summary>
    /// Saved in column 11 with a '-' appended. On load only the text before the first '-' is kept,
    /// so a value containing '-' comes back truncated.
    /// </summary>
    public string land = "";

    /// <summary>
    /// Saved in column 15 as "umkreisPlz-umkreisKm". A postal code containing '-' would shift the
    /// km value on reload.
    /// </summary>
    public string umkreisPlz = "";

    /// <summary>
    /// Backing field for Status. Assigning this field directly, as fromString does, skips the Aktiv
    /// and StatusString notifications.
    /// </summary>
    public StatusItem _status;

    /// <summary>
    /// Both Suchen and Blockieren are saved together in column 17. Blockieren entries get a "!"
    /// prefix, and on load that prefix decides which list an entry joins.
    /// </summary>
    public List<string> Suchen = new List<string>();

    public List<string> Blockieren = new List<string>();

    /// <summary>
    /// ToSaveString never writes this field, so every instance produced by fromString or Clone
    /// starts with it false.
    /// </summary>
    public bool filterChanged = false;

    /// <summary>
    /// Saved as column 22 as ';'-terminated entries.
    /// </summary>
    public List<string> Börsen = new List<string>();

    /// <summary>
    /// Saved as column 46 as the numeric byte value of each enum, each followed by ';'.
    /// </summary>
    public List<EnumInterior> Interior = new List<EnumInterior>();
        
    /// <summary>
    /// Saved as column 42, and -1 for a new filter. When that column does not parse, int.TryParse
    /// sets the value to 0, not -1.
    /// </summary>
    public int FilterColor = -1;

    /// <summary>
    /// Saved as column 5 as raw text, so it must not contain a tab.
    /// </summary>
    public string Filterkategorie = "";

    /// <summary>
    /// Saved as column 32 as Base64 of its UTF-8 bytes. This lets the notes hold tabs, semicolons
    /// and line breaks without breaking the line format.
    /// </summary>
    public string Notizen = "";

    /// <summary>
    /// Saved as column 28 as 0 or 1.
    /// </summary>
    public bool UseForAutoCal = true;

    /// <summary>
    /// Saved as column 48, the last column of the line.
    /// </summary>
    public bool MustSynchronizeWithDatabase = false;

    /// <summary>
    /// Each range is written as "von-bis" and split on '-' when loaded. Both ends must be
    /// non-negative, because a minus sign adds another split and misreads the range. A range with
    /// both ends 0 is left out of ParameterForDisplay.
    /// </summary>
    public int preisVon;        // Preis
    public int preisBis;

    /// <summary>
    /// Saved as column 33 as a byte.
    /// </summary>
    public EnumMwst VAT;

    /// <summary>
    /// Saved as column 9 as "von-bis".
    /// </summary>
    public int kilometerVon;    //Laufleistung
    public int kilometerBis;

    /// <summary>
    /// Saved together as column 2 in the form "month/year-month/year". For example, 3/2015 to
    /// 12/2020 is written as "3/2015-12/2020". Only the years appear in ParameterForDisplay.
    /// </summary>
    public int erstzulassungVonMonat;  // Erstzulassung
    public int erstzulassungBisMonat;
    public int erstzulassungVonJahr;
    public int erstzulassungBisJahr;

    /// <summary>
    /// Saved as column 12 as "von-bis".
    /// </summary>
    public int leistungVon;     //Leistung in KW
    public int leistungBis;

    /// <summary>
    /// Saved as column 4 as "0" or "1". ToSaveString builds that text in a local variable of the
    /// same name.
    /// </summary>
    public bool farbeMetallic;

    /// <summary>
    /// Saved as column 0 as an int. fromString maps only the numbers 0 to 3, and any other number
    /// leaves the field at its default.
    /// </summary>
    public EnumTueren tueren;  // Türen

    /// <summary>
    /// Saved as column 36 as an int and read back with byte.Parse.
    /// </summary>
    public EnumAuswahl unfall;

    /// <summary>
    /// Saved as column 24. Loading maps 0, 1 and 2 to Any, nurAnzeigen and nichtAnzeigen, and any
    /// other number leaves the default.
    /// </summary>
    public EnumAuswahl aktualisierte;

    /// <summary>
    /// Saved as column 34 as a byte.
    /// </summary>
    public EnumTransmission transmission;

    /// <summary>
    /// Saved as column 41 as a byte.
    /// </summary>
    public EnumAirConditioner airConditioner;

    /// <summary>
    /// Saved as column 37. When it is not Any, nameForDisplay appends its translated text.
    /// </summary>
    public EnumTypeOfVehicle typeOfVehicle;

    /// <summary>
    /// Saved as column 29 as a byte and read back with short.Parse.
    /// </summary>
    public EnumSchadstoffklasse schadstoffklasse;

    /// <summary>
    /// Saved as column 30 in the same way as schadstoffklasse.
    /// </summary>
    public EnumUmweltplakette umweltplakette;

    /// <summary>
    /// Saved together with seatsTo as column 45 in the form "from-to".
    /// </summary>
    public int seatsFrom;

    public int seatsTo;

    public int umkreisKm;

    /// <summary>
    /// Saved as column 20 as 0 or 1.
    /// </summary>
    public bool UNDSuchen;

    /// <summary>
    /// Saved as column 21 as 0 or 1.
    /// </summary>
    public bool UNDBlockeren;

    /// <summary>
    /// Saved as column 25 and read back with Convert.ToInt32.
    /// </summary>
    public int PreissenkungMindestens;

    /// <summary>
    /// Saved as column 26. The flag after it is saved as column 27.
    /// </summary>
    public bool NurPreissenkungenAnzeigen;

    public bool NurMitBild;

    /// <summary>
    /// Each flag is stored at a fixed position inside column 1. That position comes from the order
    /// in ToSaveString, not from the order declared here, and fromString reads it by the same
    /// index.
    /// </summary>
    public bool Abs;
    public bool Allradantrieb;
    public bool Anhaengerkupplung;
    public bool Behindertengerecht;
    public bool el_fensterheber;
    public bool el_wegfahrsperre;
    public bool Leichtmetallfelgen;
    public bool Navigationsystem;
    public bool Schiebedach;
    public bool Stabilitaetskontrolle;
    public bool Sitzheizung;
    public bool Zentralverrigelung;
    public bool Xenonscheinwerfer;
    public bool Einparkhilfe;
    public bool Partikelfilter;
    public bool PanoramaDach;
    public bool Standheizung;
    public bool HuNeu;
    public bool Isofix;
    public bool Lederaustattung;
    public bool LEDScheinwerfer;
    public bool Notbremsassistent;
    public bool Sportpaket;
    public bool Spurhalteassistent;
    public bool Taxi;
    public bool Tempomat;
    public bool Bluetooth;
    public bool Bordcomputer;
    public bool CDSpieler;
    public bool Freisprecheinrichtung;
    public bool HeadUpDisplay;
    public bool MP3Schnittstelle;
    public bool Multifunktionslenkrad;
    public bool Sportsitze;
    public bool Dachreling;
    public bool ElektrSeitenspiegel;
    public bool Garantie;
    public bool NichtraucherFahrzeug;
    public bool Kurvenlicht;
    public bool Lichtsensor;
    public bool Nebelscheinwerfer;
    public bool Regensensor;
    public bool StartStoppAutomatik;
    public bool Tagfahrlicht;
    public bool Traktionskontrolle;
    public bool Kran;
    public bool Kommunalfahrzeug;
    public bool Ladebordwand;
    public bool Trennwand;
    public bool Schiebetür;
    public bool Servolenkung;
    public bool Scheckheftgepflegt;
    public bool BSS;
    public bool EBS;
    public bool Elektrostarter;
    public bool Etagenbett;
    public bool Festbett;
    public bool Fronthydraulik;
    public bool Frontheber;
    public bool Kompressor;
    public bool Koffer;
    public bool Kickstarter;
    public bool Katalysator;
    public bool Kühlbox;
    public bool Küche;
    public bool Kabine;
    public bool Luftfederung;
    public bool Mittelsitzgruppe;
    public bool Retarder;
    public bool Rundsitzgruppe;
    public bool Seitensitzgruppe;
    public bool SeparateDusche;
    public bool SuperSingleBereifung;
    public bool Scheibenbremse;
    public bool Straßenzulassung;
    public bool Schlafsitze;
    public bool Schutzdach;
    public bool Sturzbügel;
    public bool Scheibe;
    public bool Standklimaanlage;
    public bool Schnellwechseleinrichtung;
    public bool TV;
    public bool Vollverkleidung;
    public bool WC;
    public bool ZSA;
    public bool BehindertenUmbau;
    public bool Elektr_Sitzeinstellung;
    public bool Sportfahrwerk;
    public bool Skisack;
    public bool Sitzbelüftung;
    public bool TunerRadio;
    public bool Abstandstempomat;
    public bool KeylessEntry;
    public bool Spurwechselassistent;

    public event PropertyChangedEventHandler? PropertyChanged;
    /// <summary>
    /// CallerMemberName supplies the caller's name when no argument is given, but every call in
    /// this class passes the name explicitly.
    /// </summary>
    protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// The setter raises notifications for Aktiv and StatusString because both are computed from
    /// this value. Other code only sees the change if it goes through this setter.
    /// </summary>
    public StatusItem Status
    {
        get { return _status; }
        set { 
            _status = value; 
            OnPropertyChanged("Aktiv"); 
            OnPropertyChanged("StatusString");
        }
    }

    /// <summary>
    /// Only StatusItem.Aktiv counts as active. Every other status value makes StatusString show the
    /// paused text.
    /// </summary>
    public bool Aktiv
    {
        get 
        { 
            return Status == StatusItem.Aktiv; 
        }
    }

    /// <summary>
    /// The German words "Sucht" and "Pause" pass through Strings.TranslateWordFromDE, so the text
    /// follows the current language.
    /// </summary>
    public string StatusString
    {
        get {
            if (Aktiv)
                return Strings.TranslateWordFromDE(@"Sucht");
            
            return Strings.TranslateWordFromDE(@"Pause");
        }
    }

    public string Name
    {
        get { return name; }
        set { name = value; OnPropertyChanged("Name"); }
    }

    /// <summary>
    /// Builds a comma-joined summary of vehicle type, categories, make and, optionally, vehicle
    /// subtype. For example, Pkw with no categories, make "BMW" and subtype Any gives the
    /// translated Pkw label, then ", Kategorie: Alles" in translation, then ", BMW". The getter
    /// raises no event itself, so callers use AfterUpdated.
    /// </summary>
    public string nameForDisplay
    {
        get
        {
            var text = "";
            if (fahrzeug == EnumVehicleMainType.Any)
                text += Strings.TranslateWordFromDE(@"Fahrzeug") + ": " + Strings.TranslateWordFromDE(@"Alle");
            else
                text += Strings.TranslateWordFromDE(Converter.FahrzeugString(fahrzeug));

            if (kategorie.Count > 0)
                text += ", " + Converter.SeparatedCommaString_FromStringList(Strings.TranslateListFromDE(kategorie));
            else
                text += ", " + Strings.TranslateWordFromDE(@"Kategorie") + ": " + Strings.TranslateWordFromDE(@"Alles");

            // An empty string means all makes. The Equals call needs hersteller to be non-null.
            if (!hersteller.Equals(""))
                text += ", " + hersteller;
            else
                text += ", " + Strings.TranslateWordFromDE(@"Hersteller") + ": " + Strings.TranslateWordFromDE(@"Alle");

            

            if (typeOfVehicle != EnumTypeOfVehicle.Any)
                text += ", " + new EnumTypeOfVehicleTranslator(typeOfVehicle).ToString();

            return text;
        }
    }

    /// <summary>
    /// The model names are joined as they are, without translation. With no models, it falls back
    /// to the translated "Modelle: Alle".
    /// </summary>
    public string ModelsForDisplay
    {
        get
        {
            var text = Strings.TranslateWordFromDE(@"Modelle") + ": " + Strings.TranslateWordFromDE(@"Alle");
            
            if (modelle.Count > 0)
                text = Converter.SeparatedCommaString_FromStringList(modelle);
           
            return text;
        }
    }

    /// <summary>
    /// A range is shown when either end is nonzero, and both ends are then printed. For example,
    /// preisVon 0 and preisBis 5000 gives "€ 0 - 5000". Only the price part has no leading ", ", so
    /// every later part starts with a comma.
    /// </summary>
    public string ParameterForDisplay
    {
        get 
        {
            var text = "";

            if (preisVon != 0 || preisBis != 0)
            {
                text += "€ " + preisVon.ToString() + " - " + preisBis.ToString();
            }
            if (erstzulassungVonJahr != 0 || erstzulassungBisJahr != 0)
            {
                text += ", EZ: " + erstzulassungVonJahr.ToString() + " - " + erstzulassungBisJahr.ToString();
            }
            if (kilometerVon != 0 || kilometerBis != 0)
            {
                text += ", Km: " + kilometerVon.ToString() + " - " + kilometerBis.ToString();
            }
            if (leistungVon != 0 || leistungBis != 0)
            {
                text += ", kW: " + leistungVon.ToString() + " - " + leistungBis.ToString();
            }
            // When no price range is set, the text starts with ", ". For example, ", EZ: 2010 -
            // 2015" becomes " EZ: 2010 - 2015".
            if (text.StartsWith(","))
            {
                text = text.Substring(1, text.Length - 1);
            }
            // When no range is set at all, the result is Strings.StringAny instead of an empty
            // text.
            if (text.Equals(""))
                return Strings.StringAny;
            return text; 
        }
    }

    /// <summary>
    /// Because the display properties are computed from plain fields, a caller that has edited the
    /// fields calls this to make bound views read them again.
    /// </summary>
    public void AfterUpdated()
    {
        OnPropertyChanged("nameForDisplay");
        OnPropertyChanged("ModelsForDisplay");
        OnPropertyChanged("ParameterForDisplay");
    }

    /// <summary>
    /// Produces the 49-column line that fromString reads back by index. Any new column must be
    /// appended at the end and handled at the matching index in fromString. Lists are joined with
    /// ';', ranges with '-', and flags are written as 0 or 1.
    /// </summary>
    public string ToSaveString()
    {
        string KategorieStr = "";
        foreach (string kat in kategorie)
        {
            KategorieStr += kat + ";";
        }
        string FarbenStr = "";
        foreach (string color in farben)
        {
            FarbenStr += color + ";";
        }
        string ModellStr = "";
        foreach (string modell in modelle)
        {
            ModellStr += modell + ";";
        }
        string BörsenStr = "";
        foreach (var item in Börsen) 
        {
            BörsenStr += item + ";";
        }
        string InteriorStr = "";
        foreach (var item in Interior)
        {
            InteriorStr += ((byte)item).ToString() + ";";
        }
        // Column 1 holds 104 '0'/'1' entries. Each literal "0" keeps a position filled that
        // fromString skips, so later flags keep their indexes. New flags belong at the end.
        string FeaturesStr = (Abs ? 1 : 0).ToString() + ";";       //  84 1
        FeaturesStr += (Allradantrieb ? 1 : 0).ToString() + ";";   //  85 2
        FeaturesStr += (Anhaengerkupplung ? 1 : 0).ToString() + ";"; // 86 3
        FeaturesStr += "0"  + ";";                                 // 87 4   
        FeaturesStr += (Behindertengerecht ? 1 : 0).ToString() + ";"; // 88 5   
        FeaturesStr += (el_fensterheber ? 1 : 0).ToString() + ";";    // 89 6
        FeaturesStr += (el_wegfahrsperre ? 1 : 0).ToString() + ";";   // 90 7
        FeaturesStr += "0"  + ";";  // 91 8
        FeaturesStr += "0"  + ";";  // 92 9   
        FeaturesStr += (Lederaustattung ? 1 : 0).ToString() + ";";    // 93 10   
        FeaturesStr += (Leichtmetallfelgen ? 1 : 0).ToString() + ";"; // 94 11   
        FeaturesStr += "0"  + ";";  // 95 12   
        FeaturesStr += "0"  + ";";  // 96 13
        FeaturesStr += (Navigationsystem ? 1 : 0).ToString() + ";";   // 97 14
        FeaturesStr += "0"  + ";";  // 98 15
        FeaturesStr += "0"  + ";";  // 99 16
        FeaturesStr += (Schiebedach ? 1 : 0).ToString() + ";";       //100 17
        FeaturesStr += (Stabilitaetskontrolle ? 1 : 0).ToString() + ";"; //101 18
        FeaturesStr += (Zentralverrigelung ? 1 : 0).ToString() + ";"; // 102 19  
        FeaturesStr += "0"  + ";";  // 103 20
        FeaturesStr += (Xenonscheinwerfer ? 1 : 0).ToString() + ";"; //104 21
        FeaturesStr += (Einparkhilfe ? 1 : 0).ToString() + ";";       //105 22
        FeaturesStr += (Partikelfilter ? 1 : 0).ToString() + ";";    // 106 23
        FeaturesStr += (Taxi ? 1 : 0).ToString() + ";";              //107 24
        FeaturesStr += (Sitzheizung ? 1 : 0).ToString() + ";";       //108 25   
        FeaturesStr += (PanoramaDach ? 1 : 0).ToString() + ";";       // 109 26  
        FeaturesStr += (Standheizung ? 1 : 0).ToString() + ";";       //110 27   
        FeaturesStr += (Bluetooth ? 1 : 0).ToString() + ";";          //111 28   
        FeaturesStr += (Bordcomputer ? 1 : 0).ToString() + ";";       //112 29
        FeaturesStr += (CDSpieler ? 1 : 0).ToString() + ";";          //113 30
        FeaturesStr += (Freisprecheinrichtung ? 1 : 0).ToString() + ";";//114 31 
        FeaturesStr += (HeadUpDisplay ? 1 : 0).ToString() + ";";      //115 32 
        FeaturesStr += (MP3Schnittstelle ? 1 : 0).ToString() + ";";   //116 33  
        FeaturesStr += (Multifunktionslenkrad ? 1 : 0).ToString() + ";"; //117 34
        FeaturesStr += (Sportsitze ? 1 : 0).ToString() + ";";        //118 35 
        FeaturesStr += (Dachreling ? 1 : 0).ToString() + ";";        //119 36
        FeaturesStr += (ElektrSeitenspiegel ? 1 : 0).ToString() + ";"; //120 37
        FeaturesStr += (Sportpaket ? 1 : 0).ToString() + ";";        //121 38
        FeaturesStr += (Garantie ? 1 : 0).ToString() + ";";          //122 39
        FeaturesStr += (NichtraucherFahrzeug ? 1 : 0).ToString() + ";"; //123 40
        FeaturesStr += (Isofix ? 1 : 0).ToString() + ";";
        FeaturesStr += (Kurvenlicht ? 1 : 0).ToString() + ";";
        FeaturesStr += (Lichtsensor ? 1 : 0).ToString() + ";";
        FeaturesStr += (Nebelscheinwerfer ? 1 : 0).ToString() + ";";
        FeaturesStr += (Regensensor ? 1 : 0).ToString() + ";";
        FeaturesStr += (StartStoppAutomatik ? 1 : 0).ToString() + ";";
        FeaturesStr += (Tagfahrlicht ? 1 : 0).ToString() + ";";
        FeaturesStr += (Traktionskontrolle ? 1 : 0).ToString() + ";";
        FeaturesStr += (Tempomat ? 1 : 0).ToString() + ";";
        FeaturesStr += (Kran ? 1 : 0).ToString() + ";";
        FeaturesStr += (Kommunalfahrzeug ? 1 : 0).ToString() + ";";
        FeaturesStr += (Ladebordwand ? 1 : 0).ToString() + ";";
        FeaturesStr += (Trennwand ? 1 : 0).ToString() + ";";
        FeaturesStr += (Schiebetür ? 1 : 0).ToString() + ";";
        FeaturesStr += (Servolenkung ? 1 : 0).ToString() + ";";
        FeaturesStr += (Scheckheftgepflegt ? 1 : 0).ToString() + ";";
        FeaturesStr += (BSS ? 1 : 0).ToString() + ";";
        FeaturesStr += (EBS ? 1 : 0).ToString() + ";";
        FeaturesStr += (Elektrostarter ? 1 : 0).ToString() + ";";
        FeaturesStr += (Etagenbett ? 1 : 0).ToString() + ";";
        FeaturesStr += (Festbett ? 1 : 0).ToString() + ";";
        FeaturesStr += (Fronthydraulik ? 1 : 0).ToString() + ";";
        FeaturesStr += (Frontheber ? 1 : 0).ToString() + ";";
        FeaturesStr += (Kompressor ? 1 : 0).ToString() + ";";
        FeaturesStr += (Koffer ? 1 : 0).ToString() + ";";
        FeaturesStr += (Kickstarter ? 1 : 0).ToString() + ";";
        FeaturesStr += (Katalysator ? 1 : 0).ToString() + ";";
        FeaturesStr += (Kühlbox ? 1 : 0).ToString() + ";";
        FeaturesStr += (Küche ? 1 : 0).ToString() + ";";
        FeaturesStr += (Kabine ? 1 : 0).ToString() + ";";
        FeaturesStr += (Luftfederung ? 1 : 0).ToString() + ";";
        FeaturesStr += (Mittelsitzgruppe ? 1 : 0).ToString() + ";";
        FeaturesStr += (Retarder ? 1 : 0).ToString() + ";";
        FeaturesStr += (Rundsitzgruppe ? 1 : 0).ToString() + ";";
        FeaturesStr += (Seitensitzgruppe ? 1 : 0).ToString() + ";";
        FeaturesStr += (SeparateDusche ? 1 : 0).ToString() + ";";
        FeaturesStr += (SuperSingleBereifung ? 1 : 0).ToString() + ";";
        FeaturesStr += (Scheibenbremse ? 1 : 0).ToString() + ";";
        FeaturesStr += (Straßenzulassung ? 1 : 0).ToString() + ";";
        FeaturesStr += (Schlafsitze ? 1 : 0).ToString() + ";";
        FeaturesStr += (Schutzdach ? 1 : 0).ToString() + ";";
        FeaturesStr += (Sturzbügel ? 1 : 0).ToString() + ";";
        FeaturesStr += (Scheibe ? 1 : 0).ToString() + ";";
        FeaturesStr += (Standklimaanlage ? 1 : 0).ToString() + ";";
        FeaturesStr += (Schnellwechseleinrichtung ? 1 : 0).ToString() + ";";
        FeaturesStr += (TV ? 1 : 0).ToString() + ";";
        FeaturesStr += (Vollverkleidung ? 1 : 0).ToString() + ";";
        FeaturesStr += (WC ? 1 : 0).ToString() + ";";
        FeaturesStr += (ZSA ? 1 : 0).ToString() + ";";
        FeaturesStr += (BehindertenUmbau ? 1 : 0).ToString() + ";";
        FeaturesStr += (HuNeu ? 1 : 0).ToString() + ";";
        // These two placeholders fill positions 91 and 92, which fromString does not read.
        FeaturesStr += "0" + ";";
        FeaturesStr += "0" + ";";
        FeaturesStr += (Elektr_Sitzeinstellung ? 1 : 0).ToString() + ";";
        FeaturesStr += (Sportfahrwerk ? 1 : 0).ToString() + ";";
        FeaturesStr += (Skisack ? 1 : 0).ToString() + ";";
        FeaturesStr += (Sitzbelüftung ? 1 : 0).ToString() + ";";
        FeaturesStr += (TunerRadio ? 1 : 0).ToString() + ";";
        FeaturesStr += (Abstandstempomat ? 1 : 0).ToString() + ";";
        FeaturesStr += (KeylessEntry ? 1 : 0).ToString() + ";";
        FeaturesStr += (LEDScheinwerfer ? 1 : 0).ToString() + ";";
        FeaturesStr += (Notbremsassistent ? 1 : 0).ToString() + ";";
        FeaturesStr += (Spurhalteassistent ? 1 : 0).ToString() + ";";
        // The last entry has no trailing ';', so splitting yields exactly 104 pieces, indexes 0 to
        // 103.
        FeaturesStr += (Spurwechselassistent ? 1 : 0).ToString();
        string farbeMetallic = "0";
        if (this.farbeMetallic)
            farbeMetallic = "1";

        // The literal "" entries and the constant 0 fill columns 10, 16, 19, 23, 35, 40 and 44.
        // fromString skips all of these, except that it reads column 44 into a variable it never
        // uses.
        return ((int)this.tueren) + "\t" + FeaturesStr + "\t" +
        this.erstzulassungVonMonat + "/" + this.erstzulassungVonJahr + "-" + this.erstzulassungBisMonat + "/" + this.erstzulassungBisJahr + "\t" +
        FarbenStr + "\t" + farbeMetallic + "\t" + this.Filterkategorie + "\t" + this.name + "\t" + this.hersteller + "\t" + KategorieStr + "\t" +
        this.kilometerVon + "-" + this.kilometerBis + "\t" +
        "" + "\t" +
        this.land + "-" + "\t" +
        this.leistungVon + "-" + this.leistungBis + "\t" + ModellStr + "\t" + this.preisVon + "-" + this.preisBis + "\t" + this.umkreisPlz + "-" + this.umkreisKm + "\t" +
        0 + "\t" +
        VolltextsucheToSaveString(this) + "\t" +
        ((int)(this.Status)).ToString() + "\t" +
        "" + "\t" +
        (UNDSuchen ? 1 : 0) + "\t" +
        (UNDBlockeren ? 1 : 0) + "\t" +
        BörsenStr + "\t" +
        "" + "\t" +
        ((int)this.aktualisierte).ToString() + "\t" +
        this.PreissenkungMindestens + "\t" +
        (NurPreissenkungenAnzeigen ? 1 : 0) + "\t" +
        (NurMitBild ? 1 : 0) + "\t" +
        (UseForAutoCal ? 1 : 0) + "\t" +
        ((byte)schadstoffklasse) + "\t" +
        ((byte)umweltplakette) + "\t" +
        ID.ToString() + "\t" +
        Convert.ToBase64String(Encoding.UTF8.GetBytes(Notizen)) + "\t" +
        ((byte)VAT) + "\t" +
        ((byte)transmission).ToString() + "\t" +
            "" + "\t" +
            ((int)unfall).ToString() + "\t" +
            ((byte)typeOfVehicle).ToString() + "\t" +
            ((byte)fahrzeug).ToString() + "\t" +
            Converter.FromEnumSellerType_ToFilterItemSaveString(anbieter) + "\t" +
            "" + "\t" + //kraffstoffe as comma seperated string
            ((byte)airConditioner).ToString() + "\t" +
            this.FilterColor.ToString() + "\t" +
            Converter.FromEnumFuelType_ToFilterItemSaveString(kraffstoffe) + "\t" +
            "" + "\t" + //tueren as comma seperated string
            seatsFrom.ToString() + "-" + seatsTo.ToString() + "\t" +
            InteriorStr + "\t" +
            (MobileDeviceSearchActive ? 1 : 0).ToString() + "\t" +
            (MustSynchronizeWithDatabase ? 1 : 0).ToString();
    }
   
    /// <summary>
    /// Parses a line written by ToSaveString. Columns are matched by index, so the line needs all
    /// 49 columns and 104 feature entries. A shorter line throws an index exception, and malformed
    /// numbers or Base64 throw from the parsers. Fields are assigned directly, so no change events
    /// fire.
    /// </summary>
    public static FilterItem fromString(string line)
    {
        var elements = line.Split('\t');
        var n = new FilterItem();
        // Maps the door column 0 to 3 onto the EnumTueren members. Any other number leaves tueren
        // at its default.
        int tuerenValue = int.Parse(elements[0]);
        if (tuerenValue == 0)
            n.tueren = EnumTueren.Any;
        else if (tuerenValue == 1)
            n.tueren = EnumTueren.Tueren_2_3;
        else if (tuerenValue == 2)
            n.tueren = EnumTueren.Tueren_4_5;
        else if (tuerenValue == 3)
            n.tueren = EnumTueren.Tueren_6_7;

        // Indexes 3, 7, 8, 11, 12, 14, 15, 19, 91 and 92 are never read, matching the placeholder
        // "0" entries that ToSaveString writes.
        var features = elements[1].Split(';');

        n.Abs = Converter.ParseBool(features[0]);
        n.Allradantrieb = Converter.ParseBool(features[1]);
        n.Anhaengerkupplung = Converter.ParseBool(features[2]);
        n.Behindertengerecht = Converter.ParseBool(features[4]);
        n.el_fensterheber = Converter.ParseBool(features[5]);
        n.el_wegfahrsperre = Converter.ParseBool(features[6]);
        n.Lederaustattung = Converter.ParseBool(features[9]);
        n.Leichtmetallfelgen = Converter.ParseBool(features[10]);
        n.Navigationsystem = Converter.ParseBool(features[13]);
        n.Schiebedach = Converter.ParseBool(features[16]);
        n.Stabilitaetskontrolle = Converter.ParseBool(features[17]);
        n.Zentralverrigelung = Converter.ParseBool(features[18]);
        n.Xenonscheinwerfer = Converter.ParseBool(features[20]);
        n.Einparkhilfe = Converter.ParseBool(features[21]);
        n.Partikelfilter = Converter.ParseBool(features[22]);
        n.Taxi = Converter.ParseBool(features[23]);
        n.Sitzheizung = Converter.ParseBool(features[24]);
        n.PanoramaDach = Converter.ParseBool(features[25]);
        n.Standheizung = Converter.ParseBool(features[26]);
        n.Bluetooth = Converter.ParseBool(features[27]);
        n.Bordcomputer = Converter.ParseBool(features[28]);
        n.CDSpieler = Converter.ParseBool(features[29]);
        n.Freisprecheinrichtung = Converter.ParseBool(features[30]);
        n.HeadUpDisplay = Converter.ParseBool(features[31]);
        n.MP3Schnittstelle = Converter.ParseBool(features[32]);
        n.Multifunktionslenkrad = Converter.ParseBool(features[33]);
        n.Sportsitze = Converter.ParseBool(features[34]);
        n.Dachreling = Converter.ParseBool(features[35]);
        n.ElektrSeitenspiegel = Converter.ParseBool(features[36]);
        n.Sportpaket = Converter.ParseBool(features[37]);
        n.Garantie = Converter.ParseBool(features[38]);
        n.NichtraucherFahrzeug = Converter.ParseBool(features[39]);
        n.Isofix = Converter.ParseBool(features[40]);
        n.Kurvenlicht = Converter.ParseBool(features[41]);
        n.Lichtsensor = Converter.ParseBool(features[42]);
        n.Nebelscheinwerfer = Converter.ParseBool(features[43]);
        n.Regensensor = Converter.ParseBool(features[44]);
        n.StartStoppAutomatik = Converter.ParseBool(features[45]);
        n.Tagfahrlicht = Converter.ParseBool(features[46]);
        n.Traktionskontrolle = Converter.ParseBool(features[47]);
        n.Tempomat = Converter.ParseBool(features[48]);
        n.Kran = Converter.ParseBool(features[49]);
        n.Kommunalfahrzeug = Converter.ParseBool(features[50]);
        n.Ladebordwand = Converter.ParseBool(features[51]);
        n.Trennwand = Converter.ParseBool(features[52]);
        n.Schiebetür = Converter.ParseBool(features[53]);
        n.Servolenkung = Converter.ParseBool(features[54]);
        n.Scheckheftgepflegt = Converter.ParseBool(features[55]);
        n.BSS = Converter.ParseBool(features[56]);
        n.EBS = Converter.ParseBool(features[57]);
        n.Elektrostarter = Converter.ParseBool(features[58]);
        n.Etagenbett = Converter.ParseBool(features[59]);
        n.Festbett = Converter.ParseBool(features[60]);
        n.Fronthydraulik = Converter.ParseBool(features[61]);
        n.Frontheber = Converter.ParseBool(features[62]);
        n.Kompressor = Converter.ParseBool(features[63]);
        n.Koffer = Converter.ParseBool(features[64]);
        n.Kickstarter = Converter.ParseBool(features[65]);
        n.Katalysator = Converter.ParseBool(features[66]);
        n.Kühlbox = Converter.ParseBool(features[67]);
        n.Küche = Converter.ParseBool(features[68]);
        n.Kabine = Converter.ParseBool(features[69]);
        n.Luftfederung = Converter.ParseBool(features[70]);
        n.Mittelsitzgruppe = Converter.ParseBool(features[71]);
        n.Retarder = Converter.ParseBool(features[72]);
        n.Rundsitzgruppe = Converter.ParseBool(features[73]);
        n.Seitensitzgruppe = Converter.ParseBool(features[74]);
        n.SeparateDusche = Converter.ParseBool(features[75]);
        n.SuperSingleBereifung = Converter.ParseBool(features[76]);
        n.Scheibenbremse = Converter.ParseBool(features[77]);
        n.Straßenzulassung = Converter.ParseBool(features[78]);
        n.Schlafsitze = Converter.ParseBool(features[79]);
        n.Schutzdach = Converter.ParseBool(features[80]);
        n.Sturzbügel = Converter.ParseBool(features[81]);
        n.Scheibe = Converter.ParseBool(features[82]);
        n.Standklimaanlage = Converter.ParseBool(features[83]);
        n.Schnellwechseleinrichtung = Converter.ParseBool(features[84]);
        n.TV = Converter.ParseBool(features[85]);
        n.Vollverkleidung = Converter.ParseBool(features[86]);
        n.WC = Converter.ParseBool(features[87]);
        n.ZSA = Converter.ParseBool(features[88]);
        n.BehindertenUmbau = Converter.ParseBool(features[89]);
        n.HuNeu = Converter.ParseBool(features[90]);
        n.Elektr_Sitzeinstellung = Converter.ParseBool(features[93]);
        n.Sportfahrwerk = Converter.ParseBool(features[94]);
        n.Skisack = Converter.ParseBool(features[95]);
        n.Sitzbelüftung = Converter.ParseBool(features[96]);
        n.TunerRadio = Converter.ParseBool(features[97]);
        n.Abstandstempomat = Converter.ParseBool(features[98]);
        n.KeylessEntry = Converter.ParseBool(features[99]);
        n.LEDScheinwerfer = Converter.ParseBool(features[100]);
        n.Notbremsassistent = Converter.ParseBool(features[101]);
        n.Spurhalteassistent = Converter.ParseBool(features[102]);
        n.Spurwechselassistent = Converter.ParseBool(features[103]);

        //erstzulassungVon = monat / jahr - erstzulassungBis = monat / jahr

        var erstzulVonBis = elements[2].Split('-');
        // The "-" split yields the from and to halves, and each half is split on '/' into month
        // and year. For example, "3/2015-12/2020" gives month 3, year 2015, month 12 and year
        // 2020.
        n.erstzulassungVonMonat = Int32.Parse(erstzulVonBis[0].Split('/')[0]);
        n.erstzulassungVonJahr = Int32.Parse(erstzulVonBis[0].Split('/')[1]);
        n.erstzulassungBisMonat = Int32.Parse(erstzulVonBis[1].Split('/')[0]);
        n.erstzulassungBisJahr = Int32.Parse(erstzulVonBis[1].Split('/')[1]);

        // The trailing ';' on each entry produces an empty last piece, which the length check
        // drops.
        foreach (string str in elements[3].Split(';'))
        {
            if (str.Length > 0)
                n.farben.Add(str);
        }

        n.farbeMetallic = Converter.ParseBool(elements[4]);

        n.Filterkategorie = elements[5];

        n.name = elements[6];
        n.hersteller = elements[7];

        foreach (string str in elements[8].Split(';'))
        {
            if (str.Length > 0)
                n.kategorie.Add(str);
        }

        // Both halves must be plain integers, so a negative value, which adds an extra '-', fails
        // to parse.
        var kmVonBis = elements[9].Split('-');
        n.kilometerVon = Convert.ToInt32(kmVonBis[0]);
        n.kilometerBis = Convert.ToInt32(kmVonBis[1]);

        // This keeps the text before the first '-' and drops the '-' that ToSaveString appends.
        var landParts = elements[11].Split('-');
        if (landParts.Length != 0)
        {
            n.land = landParts[0];
        }

        var leistungVonBis = elements[12].Split('-');
        n.leistungVon = Convert.ToInt32(leistungVonBis[0]);
        n.leistungBis = Convert.ToInt32(leistungVonBis[1]);

        foreach (string str in elements[13].Split(';'))
        {
            if (str.Length > 0)
                n.modelle.Add(str);
        }

        var preisVonBis = elements[14].Split('-');
        n.preisVon = Convert.ToInt32(preisVonBis[0]);
        n.preisBis = Convert.ToInt32(preisVonBis[1]);

        // The postal code is kept as text. Only the radius is converted to an int, so the second
        // part must be numeric.
        var umkreis = elements[15].Split('-');
        n.umkreisPlz = umkreis[0];
        n.umkreisKm = Convert.ToInt32(umkreis[1]);

        // Column 16, which ToSaveString always writes as 0, is skipped.
        LoadVolltextsucheFromString(elements[17], n);

        // Assigning _status directly avoids raising Aktiv and StatusString events during
        // construction.
        n._status = (StatusItem)Convert.ToInt32(elements[18]);

        n.UNDSuchen = Converter.ParseBool(elements[20]);  //False = 0, True = 1
        n.UNDBlockeren = Converter.ParseBool(elements[21]); //False = 0, True = 1

        foreach (string str in elements[22].Split(';'))
        {
            if (str.Length > 0)
                n.Börsen.Add(str);
        }

        // Numbers outside 0 to 2 leave aktualisierte at its default.
        int aktualisValue = int.Parse(elements[24]);
        if (aktualisValue == 0)
            n.aktualisierte = EnumAuswahl.Any;
        else if (aktualisValue == 1)
            n.aktualisierte = EnumAuswahl.nurAnzeigen;
        else if (aktualisValue == 2)
            n.aktualisierte = EnumAuswahl.nichtAnzeigen;

        n.PreissenkungMindestens = Convert.ToInt32(elements[25]);

        n.NurPreissenkungenAnzeigen = Converter.ParseBool(elements[26]);  //0=False, 1=True
        n.NurMitBild = Converter.ParseBool(elements[27]);  //0=False, 1=True

        n.UseForAutoCal = Converter.ParseBool(elements[28]); //0=False, 1=True

        // Both the Schadstoffklasse and Umweltplakette columns are written as bytes but parsed as
        // short before the cast.
        n.schadstoffklasse = (EnumSchadstoffklasse)short.Parse(elements[29]);

        n.umweltplakette = (EnumUmweltplakette)short.Parse(elements[30]);

        n.ID = long.Parse(elements[31]);

        // This reverses the Base64 encoding used on save. A column that is not valid Base64 makes
        // Convert.FromBase64String throw.
        n.Notizen = Encoding.UTF8.GetString(Convert.FromBase64String(elements[32]));

        n.VAT = (EnumMwst)byte.Parse(elements[33]);

        n.transmission = (EnumTransmission)byte.Parse(elements[34]);

        // Column 36 is written as an int but parsed as a byte, so it only works for values 0 to
        // 255.
        n.unfall = (EnumAuswahl)byte.Parse(elements[36]);

        n.typeOfVehicle = (EnumTypeOfVehicle)byte.Parse(elements[37]);

        n.fahrzeug = (EnumVehicleMainType)byte.Parse(elements[38]);

        n.anbieter = Converter.FromFilterItemSaveString_ToEnumSellerTypeList(elements[39]);

        n.airConditioner = (EnumAirConditioner)byte.Parse(elements[41]);

        // int.TryParse does not throw here. An unparsable value yields 0.
        int.TryParse(elements[42], out n.FilterColor);

        n.kraffstoffe = Converter.FromFilterItemSaveString_ToEnumFuelTypeList(elements[43]);

        // The door column 44 is read but not used, because the door choice was already taken from
        // column 0.
        string tueren = elements[44];  //Ignore

        // The seat range is set only when both parts are present. Otherwise seatsFrom and seatsTo
        // stay 0.
        var seatsFromTo = elements[45].Split('-');
        if (seatsFromTo.Length > 1)
        {
            n.seatsFrom = int.Parse(seatsFromTo[0]);
            n.seatsTo = int.Parse(seatsFromTo[1]);
        }

        // Each numeric entry is cast to a byte and then to EnumInterior, reversing the byte values
        // written by ToSaveString.
        foreach (string str in elements[46].Split(';'))
        {
            if (str.Length > 0)
                n.Interior.Add((EnumInterior)(byte)int.Parse(str));
        }

        n.MobileDeviceSearchActive = Converter.ParseBool(elements[47]);

        n.MustSynchronizeWithDatabase = Converter.ParseBool(elements[48]);

        return n;
    }

    /// <summary>
    /// Copies the filter through ToSaveString and fromString. Only what ToSaveString writes carries
    /// over, so filterChanged is false in the copy and no event handlers are attached.
    /// </summary>
    public FilterItem Clone()
    {
        return fromString(ToSaveString());
    }

    /// <summary>
    /// Each non-empty ';' piece that starts with "!" goes into Blockieren with the "!" removed, and
    /// every other piece goes into Suchen. For example, "diesel;!unfall;" gives Suchen ["diesel"]
    /// and Blockieren ["unfall"]. A Suchen entry that itself starts with "!" would be reloaded as a
    /// block entry.
    /// </summary>
    private static void LoadVolltextsucheFromString(string str, FilterItem f)
    {
        string[] volltextSearch = str.Split(';');
        if (volltextSearch != null)
        {
            foreach (var val in volltextSearch)
            {
                if (val.Equals(""))
                    continue;
                if (val.StartsWith("!"))
                    f.Blockieren.Add(val.Substring(1, val.Length - 1));
                else
                    f.Suchen.Add(val);
            }
        }
    }

    /// <summary>
    /// Writes all Suchen entries first, then all Blockieren entries with a "!" prefix, each
    /// followed by ';'. For example, Suchen ["diesel"] and Blockieren ["unfall"] give
    /// "diesel;!unfall;". Entries must not contain ';' or a tab.
    /// </summary>
    private static string VolltextsucheToSaveString(FilterItem f)
    {
        string saveString = "";
        foreach (var val in f.Suchen)
        {
            saveString += val + ";";
        }
        foreach (var val in f.Blockieren)
        {
            saveString += "!" + val + ";";
        }
        return saveString;
    }
}
