using System.Collections.ObjectModel;
using System.Globalization;

namespace SolroNex.Shared
{
    /// <summary>
    /// The app's connection to the search server (SOAP 1.1 on ServerMobileDevice.asmx).
    /// SKELETON: the public surface only; the behaviour is being written.
    /// </summary>
    public class Client : IDisposable
    {
        public class AddLogEventArgs : EventArgs
        {
            public string Funktion;
            public string Log;

            public AddLogEventArgs(string funktion, string log)
            {
                Funktion = funktion;
                Log = log;
            }
        }

        public static IFormatProvider culture = new CultureInfo("de-DE");
        public static string DeviceOSVersion = "";
        public static string DeviceModell = "";
        public static string Device = "";
        public static string clientVersion = "";
        public static string HostMain = "www.elnodor.de";
        public static string HostHelp = "help.elnodor.de";
        public static string ThisDeviceTokeString = "";

        public ObservableCollection<Car> FoundCars = new ObservableCollection<Car>();
        public ObservableCollection<Car> ParkingCars = new ObservableCollection<Car>();
        public ObservableCollection<FilterItem> SearchFilters = new ObservableCollection<FilterItem>();
        public UserInfo Info;
        public bool loaded;
        public bool ReceiveCarsRunning;
        public bool ShowNewCarsOnTop = true;
        public UserData userData;
        public string deviceID = "";
        public string Username = "";
        public string Password = "";
        public bool AutoSetHost = true;
        public string CurrentHost = HostMain;
        public DateTime ThreadReadCarsDate;
        public DateTime CurrentDate = DateTime.Now;
        public bool InternetError;
        public bool OtherClientOnline;
        public bool CarsCountLimitReached;
        public int DebugP;
        public string DebugPUrl = "";
        public string DeviceToken = "";

        public event EventHandler UserdataLoaded;
        public event EventHandler AddLog;
        public event EventHandler LoggedInSuccessfully;
        public event EventHandler LoggedInError;
        public event EventHandler LoggedOut;
        public event EventHandler NewCarsReceived;
        public event EventHandler SearchStopped;
        public event EventHandler CarDeleted;
        public event EventHandler FoundCarsReloaded;
        public event EventHandler CarParked;
        public event EventHandler ParkedCarsReloaded;
        public event EventHandler UserInfoChanged;
        public event EventHandler BevoreFilterAdded;
        public event EventHandler FilterAdded;
        public event EventHandler FilterDeleted;
        public event EventHandler FilterReloaded;

        public static string GetPropertyValue(string xml, string name) => throw new NotImplementedException();

        public void Login(string user, string password) => throw new NotImplementedException();
        public void Logout() => throw new NotImplementedException();
        public Task<EnumRegResult> RegisterAsync(string email, string password, string vorname, string name, string strasse, string plz, string ort, string land, string telefon) => throw new NotImplementedException();
        public void StartReceiveCars() => throw new NotImplementedException();
        public void SkipDisposed() => throw new NotImplementedException();
        public void ApplicationOnActivated() => throw new NotImplementedException();
        public void ApplicationOnDeactivated() => throw new NotImplementedException();
        public void Dispose() => throw new NotImplementedException();
        public void DeleteCar(Car car) => throw new NotImplementedException();
        public Task ParkCarAsync(Car car) => throw new NotImplementedException();
        public Task ClearFoundCarsAsync() => throw new NotImplementedException();
        public Task ClearParkedCarsAsync() => throw new NotImplementedException();
        public Task AddFilterAsync(FilterItem filter) => throw new NotImplementedException();
        public Task UpdateFilterAsync(FilterItem filter) => throw new NotImplementedException();
        public Task DeleteFilterAsync(FilterItem filter) => throw new NotImplementedException();
        public void CheckPaymentToken(string base64Token, string platform) => throw new NotImplementedException();
        public Task SendDeviceTokenForNotificationsAsync(string token) => throw new NotImplementedException();
        public void SendDeviceTokenForNotifications(string token) => throw new NotImplementedException();
        public void UpdateCarParameter(Car car) => throw new NotImplementedException();
    }
}
