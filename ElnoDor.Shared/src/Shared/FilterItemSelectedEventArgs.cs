/*
 * Event arguments carrying the selected filter item, which may be null.
 */
using System;

namespace SolroNex.Shared
{
    public class FilterItemSelectedEventArgs : EventArgs
    {
        public FilterItem? filter;

        public FilterItemSelectedEventArgs(FilterItem? f)
        {
            filter = f;
        }    
    }
}
