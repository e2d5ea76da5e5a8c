/*
 * Account state for a logged-in user held as one plain data object: license, limits, status flags
 * and configuration. All of it is public fields, with no logic beyond a debug summary.
 */
using System;
using SolroNex.Shared.Konfiguration;

namespace SolroNex.Shared
{
    public class UserInfo
    {
        public string Kundennummer;
        public DateTime PayTo;

        public ClientTyp LicenseType;
        public ClientTyp CurrentLicenseType;

        public int MaxCars;
            
        public int MaxFilters;
        public long FilterChangedIndex;

        public long ParkingCarsChangedIndex;
        public long FoundCarsChangedIndex;

        public bool SearchRunning;

        // user propertys

        public bool Expired;
        public bool CountCarsReached;
        public bool ContactDataRemoved;
        public bool CreatedForDesktopClient;
        public bool BetaTester;
        public bool Gesperrt;
        public bool CanConnectIfExpired;
        public bool CanMakeChanges;
        public bool PaymentPending;
      
        // Konfiguration

        public KonfigurationManager Konfiguration;
      
        /// <summary>
        /// Lists only the three change indexes, not the flags, limits or license fields.
        /// </summary>
        public string ToDebugString()
        {
            return "FilterChangedIndex: " + FilterChangedIndex.ToString() + ", ParkingCarsChangedIndex: " + ParkingCarsChangedIndex.ToString() + ", FoundCarsChangedIndex: " + FoundCarsChangedIndex.ToString();
        }
   }
}
