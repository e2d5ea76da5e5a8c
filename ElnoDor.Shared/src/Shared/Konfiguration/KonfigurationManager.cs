/*
 * Decodes a Base64 UTF-8 configuration blob into KonfigurationItem records and keeps only those
 * that are not locked and not yet expired. The constructor does all the parsing, so Konfigurations
 * is complete once it returns. GetSupportedExtraSites then scans every command of every kept item.
 * KonfigurationItem reads the date culture declared here when it parses each expiry date.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SolroNex.Shared.Konfiguration
{
    public class KonfigurationManager
    {
        /// <summary>
        /// Static, so it is shared by all instances; KonfigurationItem reads it, and changing it
        /// changes how every later expiry date is parsed.
        /// </summary>
        public static CultureInfo cultureForDateFormat = new CultureInfo("en-US");
        public List<KonfigurationItem> Konfigurations = new List<KonfigurationItem>();

        public KonfigurationManager(string konfiguration)
        {
            // Null or empty input leaves the list empty instead of failing in the Base64 decode.
            if (konfiguration != null && !konfiguration.Equals(""))
            {
                konfiguration = Encoding.UTF8.GetString(Convert.FromBase64String(konfiguration));
                // Splitting on CRLF alone means a blob with bare LF line endings stays one item.
                var items = konfiguration.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in items)
                {
                    if (!item.Equals(""))
                    {
                        var konfig = new KonfigurationItem(item);
                        // A malformed record throws out of KonfigurationItem and aborts the whole
                        // constructor.
                        if ( !konfig.Gesperrt )
                        {
                            // Compares dates only, so an item valid until today is still kept for
                            // the rest of today.
                            if (konfig.validUntil.Date >= DateTime.Now.Date)
                            {
                                Konfigurations.Add(konfig);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the values of addSite commands, with the command name matched ignoring case.
        /// Values are trimmed and deduplicated case-insensitively, keeping the first spelling in
        /// item and command order; for example, values "Site" and "SITE " give one entry, "Site".
        /// </summary>
        public List<string> GetSupportedExtraSites()
        {
            var supportedExtraSites = new List<string>();

            foreach (var konfigItem in Konfigurations)
            {
                foreach (var command in konfigItem.Commands)
                {
                    if (command.CommandString.Equals("addSite", StringComparison.OrdinalIgnoreCase))
                    {
                        string site = command.Value.Trim();
                        Boolean alreadyExsist = false;

                        // A linear scan keeps insertion order, at quadratic cost in the number of
                        // sites.
                        foreach (var item in supportedExtraSites)
                        {
                            if (item.Equals(site, StringComparison.OrdinalIgnoreCase))
                            {
                                alreadyExsist = true;
                                break;
                            }
                        }

                        if (!alreadyExsist)
                        {
                            supportedExtraSites.Add(site);
                        }
                    }
                }
            }

            return supportedExtraSites;
        }
    }
}
