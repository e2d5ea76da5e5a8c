/*
 * Parses one tab-separated command line into a target server, a command name and a value.
 */
using System;

namespace SolroNex.Shared.Konfiguration
{
    public class KonfigurationCommand
    {
        public string forServer = "";
        public string CommandString = "";
        public string Value = "";

        /// <summary>
        /// Needs at least three tab fields; extra fields are ignored, and fewer throw
        /// IndexOutOfRangeException.
        /// </summary>
        public KonfigurationCommand(string cmd)
        {
            var items = cmd.Split('\u0009');
            forServer = items[0];
            CommandString = items[1];
            Value = items[2];
        }
    }
}
