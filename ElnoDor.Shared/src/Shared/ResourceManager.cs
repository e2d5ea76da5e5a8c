/*
 * Serves lookup lists for vehicle search fields from text files embedded in the assembly. Each
 * list is loaded on first use and cached in a static field. The category and manufacturer files
 * use [Key] header lines followed by value lines. Kategorien and Hersteller return the values
 * under the matching header, or all values from every header when none matches. Modelle keeps one
 * such file per vehicle type and looks up by type and manufacturer, and Länder reads lines split
 * on '-' that FromLandKeyToLandText searches by key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace SolroNex.Shared
{
    public class ResourceManager
    {
        /// <summary>
        /// One [key] section. values holds its lines, and subValues holds nested sections as built
        /// by Modelle.
        /// </summary>
        public class Entry
        {
            public string key;
            public List<string> values = new List<string>();
            public List<Entry> subValues = new List<Entry>();
        }

        /// <summary>
        /// Static caches, each null until its accessor first runs, then kept for the life of the
        /// process.
        /// </summary>
        static List<string> fahrzeuge;
        private static List<Entry> kategorien;
        private static List<Entry> hersteller;
        private static List<Entry> modelle;
        private static List<string> farben;
        private static List<SolroNex.Shared.Translators.LandTranslator> länder;

        /// <summary>
        /// Returns the header names of the category file, after a leading Any entry; for example, a
        /// line [Pkw] adds Pkw. The Any text is read once, on the first call. If the resource is
        /// missing, only the Any entry is cached, and the list stays that way.
        /// </summary>
        public static List<string> Fahrzeuge()
        {     
            if (fahrzeuge == null)
            {
                fahrzeuge = new List<string>();

                fahrzeuge.Add(Language.Strings.StringAny);

                Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElnoDor.Shared.Resources.fahrzeug_kategorien.txt");

                if (stream != null)
                {
                    // The category-style files are decoded as UTF-7 while laender.txt uses UTF-8.
                    // Any change here must match how each file is saved.
                    StreamReader sr = new StreamReader(stream, Encoding.UTF7);

                    while (!sr.EndOfStream)
                    {
                        string line = sr.ReadLine();

                        if (line != null && line.StartsWith("["))
                        {
                            string val = line;
                            // Example: [Pkw] becomes Pkw. A trailing space after the bracket makes
                            // it Pkw] instead.
                            val = val.Remove(0, 1);
                            val = val.Remove(val.Length - 1, 1);

                            fahrzeuge.Add(val);
                        }
                    }

                    sr.Dispose();
                    stream.Dispose();
                }
            }

            return fahrzeuge;
        }

        /// <summary>
        /// Returns the values under the header that matches fahrzeug, ignoring case. If no header
        /// matches, it returns every header's values joined in file order. A match hands back the
        /// cached list itself, so a caller that changes it also changes the cache.
        /// </summary>
        public static List<string> Kategorien(string fahrzeug)
        {
            if (kategorien == null)
            {
                kategorien = new List<Entry>();

                Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElnoDor.Shared.Resources.fahrzeug_kategorien.txt");
                // Unlike Fahrzeuge, a missing resource gives a null stream here and the reader
                // constructor throws.
                StreamReader sr = new StreamReader(stream, Encoding.UTF7);

                Entry currentEntry = null;
                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    
                    if (line.StartsWith("["))
                    {
                        string key = line;
                        key = key.Remove(0, 1);
                        key = key.Remove(key.Length - 1, 1);

                        currentEntry = new Entry();
                        currentEntry.key = key;

                        kategorien.Add(currentEntry);
                    }
                    else if (currentEntry != null && !line.Equals(""))
                    {
                        // Empty lines and lines before the first header are skipped; lines of only
                        // spaces are kept.
                        currentEntry.values.Add(line);                      
                    }
                }

                sr.Dispose();
                stream.Dispose();
            }

            List<string> ret = new List<string>();
            foreach (Entry e in kategorien)
            {
                // A null or unknown fahrzeug never matches, so the loop runs to the end and the
                // merged list is returned.
                if (e.key.Equals(fahrzeug, StringComparison.OrdinalIgnoreCase))
                {
                    return e.values;
                }
                
                ret.AddRange( e.values );  
            }

            return ret;
        }

        /// <summary>
        /// Same parsing and lookup as Kategorien, applied to the manufacturer file. The merged
        /// fallback keeps duplicates when a manufacturer appears under several vehicle types.
        /// </summary>
        public static List<string> Hersteller(string fahrzeug)
        {
            if (hersteller == null)
            {
                hersteller = new List<Entry>();

                Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElnoDor.Shared.Resources.fahrzeug_hersteller.txt");
                StreamReader sr = new StreamReader(stream, Encoding.UTF7);

                Entry currentEntry = null;
                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();

                    if (line.StartsWith("["))
                    {
                        string key = line;
                        key = key.Remove(0, 1);
                        key = key.Remove(key.Length - 1, 1);

                        currentEntry = new Entry();
                        currentEntry.key = key;

                        hersteller.Add(currentEntry);
                    }
                    else if (currentEntry != null && !line.Equals(""))
                    {
                        currentEntry.values.Add(line);
                    }
                }

                sr.Dispose();
                stream.Dispose();
            }

            List<string> ret = new List<string>();
            foreach (Entry e in hersteller)
            {
                if (e.key.Equals(fahrzeug, StringComparison.OrdinalIgnoreCase))
                {
                    return e.values;
                }
                
                ret.AddRange(e.values);
            }

            return ret;
        }

        /// <summary>
        /// On the first call, builds one top-level entry per vehicle type, each holding that type's
        /// file grouped by manufacturer. A matching type and manufacturer returns that section's
        /// cached list. Otherwise the result merges that manufacturer's models from every type, so
        /// a type matching no key still finds models. Example: type Pkw with a manufacturer absent
        /// from the Pkw file falls through and collects that manufacturer's models from the other
        /// files.
        /// </summary>
        public static List<string> Modelle(string forFahrzeug, string forHersteller)
        {
            if (modelle == null)
            {
                // Pkw
                modelle = new List<Entry>();
                Entry x = new Entry();
                // For a type-specific lookup to match, these keys must equal the names Fahrzeuge
                // reads from the category file, ignoring case.
                x.key = "Pkw";
                x.subValues.AddRange(LoadEntrysWithGroup("modelle_pkw.txt")); 
                modelle.Add(x);

                // Anhänger
                x = new Entry();
                x.key = "Anhänger";
                x.subValues.AddRange(LoadEntrysWithGroup("modelle_anhaenger.txt"));
                modelle.Add(x);

                // Busse
                x = new Entry();
                x.key = "Busse";
                x.subValues.AddRange(LoadEntrysWithGroup("modelle_busse.txt"));
                modelle.Add(x);

                // Transporter und Lkw bs 7,5t
                x = new Entry();
                x.key = "Transporter und Lkw bis 7,5t";
                x.subValues.AddRange(LoadEntrysWithGroup("modelle_lkwbis7_5t.txt"));
                modelle.Add(x);

                // Lkw ueber 7,5t
                x = new Entry();
                x.key = "Lkw Über 7,5t";
                x.subValues.AddRange(LoadEntrysWithGroup("modelle_lkwueber7_5t.txt"));
                modelle.Add(x);

                // Motorräder
                x = new Entry();
                x.key = "Motorräder";
                x.subValues.AddRange(LoadEntrysWithGroup("modelle_mottorad.txt"));
                modelle.Add(x);

                // Sattelzugmaschinen
                x = new Entry();
                x.key = "Sattelzugmaschinen";
                x.subValues.AddRange(LoadEntrysWithGroup("modelle_sattelzugmaschine.txt"));
                modelle.Add(x);

                // Wohnmobile
                x = new Entry();
                x.key = "Wohnmobile";
                x.subValues.AddRange(LoadEntrysWithGroup("modelle_wohnmobil.txt"));
                modelle.Add(x);
            }

            List<string> ret = new List<string>();

            foreach (Entry e in modelle)
            {
                if (e.key.Equals(forFahrzeug, StringComparison.OrdinalIgnoreCase))
                {
                    foreach (Entry e2 in e.subValues)
                    {
                        if (e2.key.Equals(forHersteller, StringComparison.OrdinalIgnoreCase))
                        {
                            return e2.values;
                        }
                    }
                }

                foreach (Entry e2 in e.subValues)
                {
                    if (e2.key.Equals(forHersteller, StringComparison.OrdinalIgnoreCase))
                    {
                        ret.AddRange( e2.values );
                    }
                }                
            }

            return ret;
        }

        /// <summary>
        /// A fixed list, built anew on each call, so callers may change it freely.
        /// </summary>
        public static List<string> Börsen()
        {
            return new List<string>(new string[] { "mobile.de", "autoscout24.de", "kleinanzeigen.ebay.de" });
        }


        /// <summary>
        /// Non-blank lines of farben.txt in file order, with no Any entry. The cached list itself
        /// is returned.
        /// </summary>
        public static List<string> Farben()
        {
            if (farben == null)
            {
                farben = new List<string>();

                farben.AddRange( LoadEntrys("farben.txt") );
            }

            return farben;
        }

        /// <summary>
        /// Starts with an Any entry, then adds one LandTranslator per non-blank line, passing the
        /// trimmed second dash-separated part first and the trimmed first part second. A line
        /// without '-' throws at vals[1], and anything after a second '-' is dropped.
        /// </summary>
        public static List<Translators.LandTranslator> Länder()
        {
            if (länder == null)
            {
                länder = new List<Translators.LandTranslator>();

                länder.Add(new Translators.LandTranslator(Language.Strings.StringAny, ""));
                                
                Stream stream = typeof(ResourceManager).Assembly.GetManifestResourceStream("ElnoDor.Shared.Resources.laender.txt");
                StreamReader sr = new StreamReader(stream, Encoding.UTF8);

                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    if (!line.Trim().Equals(""))
                    {
                        string[] vals = line.Split('-');                       
                        länder.Add(new Translators.LandTranslator(vals[1].Trim(), vals[0].Trim()));
                    }
                }

                sr.Dispose();
                stream.Dispose();
            }

            return länder;
        }

        /// <summary>
        /// Searches Länder in order, loading it if needed, and compares keys ignoring case. Returns
        /// an empty string when nothing matches.
        /// </summary>
        public static string FromLandKeyToLandText(string key)
        {
            foreach (Translators.LandTranslator land in Länder())
            {
                if (land.Key.Equals(key, StringComparison.OrdinalIgnoreCase)) 
                {
                    return land.Value;
                }
            }

            return "";
        }

        /// <summary>
        /// Parses one grouped file into sections. Value lines before the first header go into a
        /// starting entry that is never added to the result.
        /// </summary>
        private static List<Entry> LoadEntrysWithGroup(string filename)
        {
            List<Entry> ret = new List<Entry>();

            // The prefix must match the embedded resource names. A missing file gives a null
            // stream, and the reader constructor throws.
            Stream stream = typeof(ResourceManager).Assembly.GetManifestResourceStream("ElnoDor.Shared.Resources." + filename);

            StreamReader sr = new StreamReader(stream, Encoding.UTF7);

            Entry currentEntry = new Entry();
            while (!sr.EndOfStream)
            {
                string line = sr.ReadLine();

                if (line.StartsWith("["))
                {
                    string key = line;
                    key = key.Remove(0, 1);
                    key = key.Remove(key.Length - 1, 1);

                    currentEntry = new Entry();
                    currentEntry.key = key;

                    ret.Add(currentEntry);
                }
                else if (currentEntry != null && !line.Equals(""))
                {
                    currentEntry.values.Add(line);
                }
            }

            sr.Dispose();
            stream.Dispose();

            return ret;
        }

        /// <summary>
        /// Reads a flat list of non-blank lines, kept untrimmed.
        /// </summary>
        private static List<string> LoadEntrys(string filename)
        {
            List<string> ret = new List<string>();
            
            Stream stream = typeof(ResourceManager).Assembly.GetManifestResourceStream("ElnoDor.Shared.Resources." + filename);

            StreamReader sr = new StreamReader(stream, Encoding.UTF7);

            while (!sr.EndOfStream)
            {
                string line = sr.ReadLine();

                if (!line.Trim().Equals(""))
                {
                    ret.Add(line);
                }
            }

            sr.Dispose();
            stream.Dispose();

            return ret;
        }
    }
}
