/*
 * Orders cars for sorting by a chosen column. Only the ID column is handled, by comparing
 * databaseID; any other column makes every pair of cars compare equal.
 */
using System;
using System.Collections.Generic;

namespace SolroNex.Shared
{
    public class CarComparer: IComparer<Car>
    {
        EnumCarValue mySortColumn;

        public CarComparer(EnumCarValue c)
        {
            mySortColumn = c;
        }

        public int Compare(Car x, Car y)
        {
            int ret=0;

            if (mySortColumn == EnumCarValue.ID)
            {
                ret=x.databaseID.CompareTo(y.databaseID);                
            }

            return ret;
        }

        
    }
}
