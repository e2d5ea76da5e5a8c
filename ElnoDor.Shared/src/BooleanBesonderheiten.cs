using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;

    /// <summary>
    /// ExpandableObjectConverter lets a property grid show the flags as an expandable node, not one
    /// opaque value.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class BooleanBesonderheiten
    {

        /// <summary>
        /// Sets flags two ways. Plain fields are set here, only when a whole token matches exactly.
        /// Lazy properties search the joined text by substring on first read. strBeschreibung must
        /// not be null, because CreateListForSearch calls Replace on it. strModell goes only into
        /// the full-text string and is never tokenized.
        /// </summary>
        public BooleanBesonderheiten(string strBesonderheiten, string strBeschreibung, string strModell)
        {
            // Null parts join as empty. With all three empty the result is "  " (length 2), so the
            // guard below returns and every flag stays false.
            mySearchInString = strBesonderheiten + " " + strModell + " " + strBeschreibung;
            // Texts shorter than 4 characters skip token matching. The lazy properties still
            // search this short string when read.
            if (mySearchInString.Length < 4) return;
            // Only strBesonderheiten keeps its spaces, so multi-word keys such as "head-up
            // display", "keyless entry" or "elektr. seitenspiegel" can only match from that field.
            // Description words arrive one at a time.
            List<String> s = CreateListForSearch(ref strBesonderheiten, ref strBeschreibung);
            // Each token sets at most one flag: the first branch that matches. Tokens that match
            // nothing are ignored, and duplicates just set the same flag again.
            foreach (String t in s)
            {

                // OrdinalIgnoreCase compares the whole token without culture rules, so "ZV"
                // matches "zv", but "zv." or "Zentralverriegelung:" do not.
                if (t.Equals("behindertengerecht", StringComparison.OrdinalIgnoreCase))
                    Behindertengerecht = true;
                else if (t.Equals("schiebedach", StringComparison.OrdinalIgnoreCase))
                    Schiebedach = true;
                else if (t.Equals("zv", StringComparison.OrdinalIgnoreCase) ||
                    t.Equals("zentralverriegelung", StringComparison.OrdinalIgnoreCase))
                    Zentralverriegelung = true;
                else if (t.Equals("xenonscheinwerfer", StringComparison.OrdinalIgnoreCase))
                    Xenonscheinwerfer = true;
                else if (t.Equals("einparkhilfe", StringComparison.OrdinalIgnoreCase))
                    Einparkhilfe = true;
                else if (t.Equals("partikelfilter", StringComparison.OrdinalIgnoreCase))
                    Partikelfilter = true;
                else if (t.Equals("panorama-dach", StringComparison.OrdinalIgnoreCase) ||
                    t.Equals("panoramadach", StringComparison.OrdinalIgnoreCase))
                    PanoramaDach = true;
                else if (t.Equals("standheizung", StringComparison.OrdinalIgnoreCase))
                    Standheizung = true;
                else if (t.Equals("bluetooth", StringComparison.OrdinalIgnoreCase))
                    Bluetooth = true;
                else if (t.Equals("bordcomputer", StringComparison.OrdinalIgnoreCase))
                    Bordcomputer = true;
                else if (t.Equals("cd", StringComparison.OrdinalIgnoreCase) ||
                    t.Equals("cd-spieler", StringComparison.OrdinalIgnoreCase) ||
                    t.Equals("cd spieler", StringComparison.OrdinalIgnoreCase))
                    CDSpieler = true;
                else if (t.Equals("freisprecheinrichtung", StringComparison.OrdinalIgnoreCase))
                    Freisprecheinrichtung = true;
                else if (t.Equals("head-up display", StringComparison.OrdinalIgnoreCase))
                    HeadUpDisplay = true;
                else if (t.Equals("mp3-schnittstelle", StringComparison.OrdinalIgnoreCase)
                    || t.Equals("mp3", StringComparison.OrdinalIgnoreCase))
                    MP3Schnittstelle = true;
                else if (t.Equals("multifunktionslenkrad", StringComparison.OrdinalIgnoreCase))
                    Multifunktionslenkrad = true;
                else if (t.Equals("sportsitze", StringComparison.OrdinalIgnoreCase))
                    Sportsitze = true;
                else if (t.Equals("dachreling", StringComparison.OrdinalIgnoreCase))
                    Dachreling = true;
                else if (t.Equals("elektrische seitenspiegel", StringComparison.OrdinalIgnoreCase) ||
                    t.Equals("elektr. seitenspiegel", StringComparison.OrdinalIgnoreCase))
                    ElektrSeitenspiegel = true;
                else if (t.Equals("sportpaket", StringComparison.OrdinalIgnoreCase))
                    Sportpaket = true;
                else if (t.Equals("garantie", StringComparison.OrdinalIgnoreCase))
                    Garantie = true;
                else if (t.Equals("nichtraucherfahrzeug", StringComparison.OrdinalIgnoreCase)
                    || t.Equals("nichtraucher-fahrzeug", StringComparison.OrdinalIgnoreCase))
                    NichtraucherFahrzeug = true;
                else if (t.Equals("kurvenlicht", StringComparison.OrdinalIgnoreCase))
                    Kurvenlicht = true;
                else if (t.Equals("lichtsensor", StringComparison.OrdinalIgnoreCase))
                    Lichtsensor = true;
                else if (t.Equals("nebelscheinwerfer", StringComparison.OrdinalIgnoreCase))
                    Nebelscheinwerfer = true;
                else if (t.Equals("regensensor", StringComparison.OrdinalIgnoreCase))
                    Regensensor = true;
                else if (t.Equals("start/stopp-automatik", StringComparison.OrdinalIgnoreCase))
                    StartStoppAutomatik = true;
                else if (t.Equals("tagfahrlicht", StringComparison.OrdinalIgnoreCase))
                    Tagfahrlicht = true;
                else if (t.Equals("traktionskontrolle", StringComparison.OrdinalIgnoreCase))
                    Traktionskontrolle = true;
                else if (t.Equals("tempomat", StringComparison.OrdinalIgnoreCase))
                    Tempomat = true;
                else if (t.Equals("kran", StringComparison.OrdinalIgnoreCase))
                    Kran = true;
                else if (t.Equals("kommunalfahrzeug", StringComparison.OrdinalIgnoreCase))
                    Kommunalfahrzeug = true;
                else if (t.Equals("ladebordwand", StringComparison.OrdinalIgnoreCase))
                    Ladebordwand = true;
                else if (t.Equals("trennwand", StringComparison.OrdinalIgnoreCase))
                    Trennwand = true;
                else if (t.Equals("schiebetür", StringComparison.OrdinalIgnoreCase))
                    Schiebetür = true;
                else if (t.Equals("servolenkung", StringComparison.OrdinalIgnoreCase))
                    Servolenkung = true;
                else if (t.Equals("scheckheftgepflegt", StringComparison.OrdinalIgnoreCase))
                    Scheckheftgepflegt = true;
                else if (t.Equals("bss", StringComparison.OrdinalIgnoreCase))
                    BSS = true;
                else if (t.Equals("ebs", StringComparison.OrdinalIgnoreCase))
                    EBS = true;
                else if (t.Equals("elektrostarter", StringComparison.OrdinalIgnoreCase))
                    Elektrostarter = true;
                else if (t.Equals("etagenbett", StringComparison.OrdinalIgnoreCase))
                    Etagenbett = true;
                else if (t.Equals("festbett", StringComparison.OrdinalIgnoreCase))
                    Festbett = true;
                else if (t.Equals("fronthydraulik", StringComparison.OrdinalIgnoreCase))
                    Fronthydraulik = true;
                else if (t.Equals("frontheber", StringComparison.OrdinalIgnoreCase))
                    Frontheber = true;
                else if (t.Equals("kompressor", StringComparison.OrdinalIgnoreCase))
                    Kompressor = true;
                else if (t.Equals("koffer", StringComparison.OrdinalIgnoreCase))
                    Koffer = true;
                else if (t.Equals("kickstarter", StringComparison.OrdinalIgnoreCase))
                    Kickstarter = true;
                else if (t.Equals("katalysator", StringComparison.OrdinalIgnoreCase))
                    Katalysator = true;
                else if (t.Equals("kühlbox", StringComparison.OrdinalIgnoreCase))
                    Kühlbox = true;
                else if (t.Equals("küche", StringComparison.OrdinalIgnoreCase))
                    Küche = true;
                else if (t.Equals("kabine", StringComparison.OrdinalIgnoreCase))
                    Kabine = true;
                else if (t.Equals("luftfederung", StringComparison.OrdinalIgnoreCase))
                    Luftfederung = true;
                else if (t.Equals("mittelsitzgruppe", StringComparison.OrdinalIgnoreCase))
                    Mittelsitzgruppe = true;
                else if (t.Equals("retarder", StringComparison.OrdinalIgnoreCase))
                    Retarder = true;
                else if (t.Equals("rundsitzgruppe", StringComparison.OrdinalIgnoreCase))
                    Rundsitzgruppe = true;
                else if (t.Equals("seitensitzgruppe", StringComparison.OrdinalIgnoreCase))
                    Seitensitzgruppe = true;
                else if (t.Equals("separateDusche", StringComparison.OrdinalIgnoreCase))
                    SeparateDusche = true;
                else if (t.Equals("superSingleBereifung", StringComparison.OrdinalIgnoreCase))
                    SuperSingleBereifung = true;
                else if (t.Equals("scheibenbremse", StringComparison.OrdinalIgnoreCase))
                    Scheibenbremse = true;
                else if (t.Equals("straßenzulassung", StringComparison.OrdinalIgnoreCase))
                    Straßenzulassung = true;
                else if (t.Equals("schlafsitze", StringComparison.OrdinalIgnoreCase))
                    Schlafsitze = true;
                else if (t.Equals("schutzdach", StringComparison.OrdinalIgnoreCase))
                    Schutzdach = true;
                else if (t.Equals("sturzbügel", StringComparison.OrdinalIgnoreCase))
                    Sturzbügel = true;
                else if (t.Equals("scheibe", StringComparison.OrdinalIgnoreCase))
                    Scheibe = true;
                else if (t.Equals("standklimaanlage", StringComparison.OrdinalIgnoreCase))
                    Standklimaanlage = true;
                else if (t.Equals("schnellwechseleinrichtung", StringComparison.OrdinalIgnoreCase))
                    Schnellwechseleinrichtung = true;
                else if (t.Equals("tv", StringComparison.OrdinalIgnoreCase))
                    TV = true;
                else if (t.Equals("vollverkleidung", StringComparison.OrdinalIgnoreCase))
                    Vollverkleidung = true;
                else if (t.Equals("wc", StringComparison.OrdinalIgnoreCase))
                    WC = true;
                else if (t.Equals("zsa", StringComparison.OrdinalIgnoreCase))
                    ZSA = true;
                else if (t.Equals("behindertenumbau", StringComparison.OrdinalIgnoreCase))
                    BehindertenUmbau = true;
                else if (t.Equals("Elektr. Sitzeinstellung", StringComparison.OrdinalIgnoreCase))
                    Elektr_Sitzeinstellung = true;
                else if (t.Equals("Sportfahrwerk", StringComparison.OrdinalIgnoreCase))
                    Sportfahrwerk = true;
                else if (t.Equals("Skisack", StringComparison.OrdinalIgnoreCase))
                    Skisack = true;
                else if (t.Equals("Sitzbelüftung", StringComparison.OrdinalIgnoreCase))
                    Sitzbelüftung = true;
                else if (t.Equals("Tuner/Radio", StringComparison.OrdinalIgnoreCase))
                    TunerRadio = true;
                else if (t.Equals("Abstandstempomat", StringComparison.OrdinalIgnoreCase))
                    Abstandstempomat = true;
                else if (t.Equals("Keyless Entry", StringComparison.OrdinalIgnoreCase))
                    KeylessEntry = true;
                else if (t.Equals("Notbremsassistent", StringComparison.OrdinalIgnoreCase))
                    Notbremsassistent = true;
                else if (t.Equals("Spurhalteassistent", StringComparison.OrdinalIgnoreCase))
                    Spurhalteassistent = true;
                else if (t.Equals("Spurwechselassistent", StringComparison.OrdinalIgnoreCase))
                    Spurwechselassistent = true;
                else if (t.Equals("Sitzheizung", StringComparison.OrdinalIgnoreCase))
                    Sitzheizung = true;
            }
        }
        /// <summary>
        /// Stored value. It is also the result of the lazy search once that has run.
        /// </summary>
        private bool myABS;
        /// <summary>
        /// Lazy flag. On the first read with FulltextSearchEquipments on, "abs" as a word of its own
        /// in the text (not inside a word such as "Abstandstempomat") sets it true. The result is
        /// then cached.
        /// </summary>
        public bool ABS
        {
            get
            {
                // With full-text search off, the stored value is returned and the Loaded flag
                // stays false. A later read with the switch on will still run the search.
                if (FulltextSearchEquipments)
                {
                    if (!myABSLoaded)
                    {
                        // The search can only turn the flag on, never clear a true value.
                        if (!myABS)
                        {
                            if (Regex.IsMatch(mySearchInString, @"\babs\b", RegexOptions.IgnoreCase))
                                myABS = true;
                        }
                        // Marked as searched even when nothing matched, so the string is scanned
                        // at most once per instance.
                        myABSLoaded = true;
                    }
                }
                return myABS;
            }
            set
            {
                // An explicit set counts as loaded, so a later read never overrides it by
                // searching, even when false was set.
                myABSLoaded = true;
                myABS = value;
            }
        }
        private bool myABSLoaded = false;

        private bool myAlradantrieb;
        public bool Alradantrieb
        {
            get
            {
                if (FulltextSearchEquipments)
                {
                    if (!myAlradantriebLoaded)
                    {
                        if (!myAlradantrieb)
                        {
                            // Any one of the three substrings is enough. "allrad" also covers
                            // every text containing the longer forms.
                            if (mySearchInString.IndexOf("alradantrieb", StringComparison.OrdinalIgnoreCase) > -1
                                || mySearchInString.IndexOf("allrad", StringComparison.OrdinalIgnoreCase) > -1
                                || mySearchInString.IndexOf("allradantrieb", StringComparison.OrdinalIgnoreCase) > -1)
                                myAlradantrieb = true;
                        }
                        myAlradantriebLoaded = true;
                    }
                }
                return myAlradantrieb;
            }
            set
            {
                myAlradantrieb = value;
                myAlradantriebLoaded = true;
            }
        }
        private bool myAlradantriebLoaded = false;

        private bool myAnhängerkuplung;
        public bool Anhängerkuplung
        {
            get
            {
                if (FulltextSearchEquipments)
                {
                    if (!myAnhängerkuplungLoaded)
                    {
                        if (!myAnhängerkuplung)
                        {
                            // "ahk" matches anywhere in the text, including inside longer words.
                            if (mySearchInString.IndexOf("anhängerkup", StringComparison.OrdinalIgnoreCase) > -1
                                || mySearchInString.IndexOf("ahk", StringComparison.OrdinalIgnoreCase) > -1)
                                myAnhängerkuplung = true;
                        }
                        myAnhängerkuplungLoaded = true;
                    }
                }
                return myAnhängerkuplung;
            }
            set
            {
                myAnhängerkuplungLoaded = true;
                myAnhängerkuplung = value;
            }
        }
        
        private bool myAnhängerkuplungLoaded = false;        
        
        /// <summary>
        /// Set only by an exact token in the constructor. Fields like this have no full-text
        /// fallback.
        /// </summary>
        public bool Behindertengerecht;
        
        private bool myElektr_Fensterheber;
        public bool Elektr_Fensterheber
        {
            get
            {
                if (FulltextSearchEquipments)
                {
                    if (!myElektr_FensterheberLoaded)
                    {
                        if (!myElektr_Fensterheber)
                        {
                            // Matches only these fixed spellings; other spacing or abbreviations
                            // of "elektrisch" are not found.
                            if (mySearchInString.IndexOf("el. fensterheber", StringComparison.OrdinalIgnoreCase) > -1 ||
                                mySearchInString.IndexOf("elektr. fensterheber", StringComparison.OrdinalIgnoreCase) > -1 ||
                                mySearchInString.IndexOf("fensterheber elektr", StringComparison.OrdinalIgnoreCase) > -1)
                                myElektr_Fensterheber = true;
                        }
                        myElektr_FensterheberLoaded = true;
                    }
                }
                return myElektr_Fensterheber;
            }
            set
            {
                myElektr_FensterheberLoaded = true;
                myElektr_Fensterheber = value;
            }
        }
        private bool myElektr_FensterheberLoaded = false;

        private bool myElektr_Wegfahrsperre;
        public bool Elektr_Wegfahrsperre
        {
            get
            {
                if (FulltextSearchEquipments)
                {
                    if (!myElektr_WegfahrsperreLoaded)
                    {
                        if (!myElektr_Wegfahrsperre)
                        {
                            if (mySearchInString.IndexOf("wegfahrsperre", StringComparison.OrdinalIgnoreCase) > -1)
                                myElektr_Wegfahrsperre = true;
                        }
                        myElektr_WegfahrsperreLoaded = true;
                    }
                }
                return myElektr_Wegfahrsperre;
            }
            set
            {
                myElektr_WegfahrsperreLoaded = true;
                myElektr_Wegfahrsperre = value;
            }
        }
        private bool myElektr_WegfahrsperreLoaded = false;

        private bool myAlufelgen;
        public bool Alufelgen
        {
            get
            {
                if (FulltextSearchEquipments)
                {
                    if (!myAlufelgenLoaded)
                    {
                        if (!myAlufelgen)
                        {
                            if (mySearchInString.IndexOf("Alufelgen", StringComparison.OrdinalIgnoreCase) > -1
                                || mySearchInString.IndexOf("leichtmetallfelgen", StringComparison.OrdinalIgnoreCase) > -1)
                                myAlufelgen = true;
                        }
                        myAlufelgenLoaded = true;
                    }
                }
                return myAlufelgen;
            }
            set
            {
                myAlufelgenLoaded = true;
                myAlufelgen = value;
            }
        }
        private bool myAlufelgenLoaded = false;

        /// <summary>
        /// Never set by this class; it keeps its default unless the caller assigns it.
        /// </summary>
        public bool Verhandlungsbasis;

        private bool myNavigationssystem;
        public bool Navigationssystem
        {
            get
            {
                if (FulltextSearchEquipments)
                {
                    if (!myNavigationssystemLoaded)
                    {
                        if (!myNavigationssystem)
                        {
                            // "navigation" as a substring also matches longer words such as
                            // "Navigationssystem".
                            if (mySearchInString.IndexOf("navigation", StringComparison.OrdinalIgnoreCase) > -1)
                                myNavigationssystem = true;
                        }
                        myNavigationssystemLoaded = true;
                    }
                }
                return myNavigationssystem;
            }
            set
            {
                myNavigationssystemLoaded = true;
                myNavigationssystem = value;
            }
        }
        private bool myNavigationssystemLoaded = false;

        public bool Schiebedach;

        private bool myelektr_Stabilitätsprog;
        public bool elektr_Stabilitätsprog
        {
            get
            {
                if (FulltextSearchEquipments)
                {
                    if (!myelektr_StabilitätsprogLoaded)
                    {
                        if (!myelektr_Stabilitätsprog)
                        {
                            // "esp" is matched as a substring, so any word containing those
                            // letters sets the flag.
                            if (mySearchInString.IndexOf("esp", StringComparison.OrdinalIgnoreCase) > -1 ||
                                mySearchInString.IndexOf("stabilitätskontrolle", StringComparison.OrdinalIgnoreCase) > -1 ||
                                mySearchInString.IndexOf("elektr. stabilitäts", StringComparison.OrdinalIgnoreCase) > -1)
                                myelektr_Stabilitätsprog = true;
                        }
                        myelektr_StabilitätsprogLoaded = true;
                    }
                }
                return myelektr_Stabilitätsprog;
            }
            set
            {
                myelektr_StabilitätsprogLoaded = true;
                myelektr_Stabilitätsprog = value;
            }
        }
        private bool myelektr_StabilitätsprogLoaded = false;

        public bool Zentralverriegelung;
        public bool Xenonscheinwerfer;
        public bool Einparkhilfe;
        public bool Partikelfilter;

        private bool myTaxi;
        public bool Taxi
        {
            get
            {
                if (FulltextSearchEquipments)
                {
                    if (!myTaxiLoaded)
                    {
                        if (!myTaxi)
                        {
                            // Needs "taxi" present and "Kein Taxi" absent. Any occurrence of "Kein
                            // Taxi" blocks the flag, even if "taxi" also appears elsewhere.
                            if (mySearchInString.IndexOf("taxi", StringComparison.OrdinalIgnoreCase) > -1 &&
                                mySearchInString.IndexOf("Kein Taxi", StringComparison.OrdinalIgnoreCase) == -1) //Kein Taxi oder Wird als Taxi verwendet
                                myTaxi = true;
                        }
                        myTaxiLoaded = true;
                    }
                }
                return myTaxi;
            }
            set
            {
                myTaxiLoaded = true;
                myTaxi = value;
            }
        }
        private bool myTaxiLoaded = false;

        public bool Sitzheizung;
        public bool PanoramaDach;
        public bool Standheizung;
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
        public bool Sportpaket;
        public bool Garantie;
        public bool NichtraucherFahrzeug;

        private bool myIsofix;
        public bool Isofix
        {
            get
            {
                if (FulltextSearchEquipments)
                {
                    if (!myIsofixLoaded)
                    {
                        if (!myIsofix)
                        {
                            if (mySearchInString.IndexOf("isofix", StringComparison.OrdinalIgnoreCase) > -1)
                                myIsofix = true;
                        }
                        myIsofixLoaded = true;
                    }
                }
                return myIsofix;
            }
            set
            {
                myIsofixLoaded = true;
                myIsofix = value;
            }
        }
        private bool myIsofixLoaded = false;

        public bool Kurvenlicht;
        public bool Lichtsensor;
        public bool Nebelscheinwerfer;
        public bool Regensensor;
        public bool StartStoppAutomatik;
        public bool Tagfahrlicht;
        public bool Traktionskontrolle;
        public bool Tempomat;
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

        private bool myLEDScheinwerfer;
        public bool LEDScheinwerfer
        {
            get
            {
                if (FulltextSearchEquipments)
                {
                    if (!myLEDScheinwerferLoaded)
                    {
                        if (!myLEDScheinwerfer)
                        {
                            // Both hyphen and space forms are checked. Other forms, such as
                            // "LED-Licht", do not match.
                            if (mySearchInString.IndexOf("LED-Schein", StringComparison.OrdinalIgnoreCase) > -1
                                || mySearchInString.IndexOf("LED Schein", StringComparison.OrdinalIgnoreCase) > -1)
                                myLEDScheinwerfer = true;
                        }
                        myLEDScheinwerferLoaded = true;
                    }
                }
                return myLEDScheinwerfer;
            }
            set
            {
                myLEDScheinwerferLoaded = true;
                myLEDScheinwerfer = value;
            }
        }
        private bool myLEDScheinwerferLoaded = false;
        public bool Notbremsassistent;
        public bool Spurhalteassistent;
        public bool Spurwechselassistent;

        private bool myHUneu;
        public bool HUneu
        {
            get
            {
                if (FulltextSearchEquipments)
                {
                    // There is no check on the current value here, but the search only ever
                    // assigns true, so the outcome is the same as for the other properties.
                    if (!myHULoaded)
                    {
                        if (mySearchInString.IndexOf("HU neu", StringComparison.OrdinalIgnoreCase) > -1 ||
                            mySearchInString.IndexOf("TÜV NEU", StringComparison.OrdinalIgnoreCase) > -1)
                            myHUneu = true;
                        myHULoaded = true;
                    }
                }
                return myHUneu;
            }
            set
            {
                myHUneu = value;
                myHULoaded = true;
            }
        }
        private bool myHULoaded = false;
        /// <summary>
        /// Set once in the constructor and read by every lazy getter. It is never updated
        /// afterwards.
        /// </summary>
        private String mySearchInString = "";
        /// <summary>
        /// Static and mutable, so it switches lazy detection for all instances at once. It only
        /// affects properties not yet read or set.
        /// </summary>
        public static bool FulltextSearchEquipments = true;
        /// <summary>
        /// Builds the token list for exact matching. Example: "ABS, Tempomat" and "Sitzheizung
        /// vorn" give "ABS, Tempomat,Sitzheizung,vorn", which yields ABS, Tempomat, Sitzheizung,
        /// vorn. The ref parameters are only read, never reassigned.
        /// </summary>
        public static List<String> CreateListForSearch(ref string strBesonderheiten, ref string strBeschreibung)
        {
            // Description spaces become commas, but the Besonderheiten text is split on commas
            // only.
            String[] s = (strBesonderheiten + "," + strBeschreibung.Replace(" ", ",")).Split(",");
            List<String> res = new();
            foreach (String ss in s)
            {
                String t = ss.Trim();
                // Drops empty entries left by ", ," or double spaces, so no empty token reaches
                // the match chain.
                if (t != "") res.Add(t);
            }
            return res;
        }
    }
