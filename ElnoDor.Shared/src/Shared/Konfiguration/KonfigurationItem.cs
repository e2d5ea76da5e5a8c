/*
 * Parses one tab-separated configuration record: field 2 holds the expiry date, field 5 a Base64
 * UTF-8 block of CRLF-separated command lines, and field 8 an optional lock flag.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SolroNex.Shared.Konfiguration
{
    public class KonfigurationItem
    {
        public bool Gesperrt;
        public DateTime validUntil;
        public List<KonfigurationCommand> Commands = new List<KonfigurationCommand>();

        public KonfigurationItem(string konfig)
        {
            var items = konfig.Split('\u0009');
            // Uses the shared en-US culture, so a numeric date is read month first.
            validUntil = DateTime.Parse(items[2], KonfigurationManager.cultureForDateFormat);
            var commands = Encoding.UTF8.GetString(Convert.FromBase64String(items[5]));
            foreach (var command in commands.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                // RemoveEmptyEntries still lets lines made only of spaces through, so those are
                // dropped here.
                if (command.Trim() != "")
                {
                    Commands.Add(new KonfigurationCommand(command));
                }
            }

            // Records with eight or fewer fields stay unlocked, because a bool field defaults to
            // false.
            if (items.Length > 8)
            {
                Gesperrt = Boolean.Parse(items[8]);
            }
        }
    }
}
