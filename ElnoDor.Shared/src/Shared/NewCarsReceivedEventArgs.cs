/*
 * Event arguments carrying a list of newly received cars; the list passed in is stored itself, not
 * copied.
 */
using System;
using System.Collections.Generic;

namespace SolroNex.Shared
{
    public class NewCarsReceivedEventArgs : EventArgs
    {     
        public List<Car> carList;

        public NewCarsReceivedEventArgs(List<Car> cars)
        {
            carList = cars;
        }   
    }
}
