using SolroNex.Shared;

namespace ElnoDor.Shared
{
    /// <summary>
    /// Pairs a Car with whether it is a parked car, for a pending deletion.
    /// </summary>
    internal class DeleteCarItem
    {
        public Car car;
        public bool parkedCar;

        public DeleteCarItem(Car c, bool parkedCar)
        {
            car = c;
            this.parkedCar = parkedCar;
        }
    }
}
