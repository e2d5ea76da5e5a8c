/*
 * Sets up the application: it registers value converters, loads UI strings and fills static device
 * and version fields before creating the one shared Client, then wires that client's user data,
 * log and dialer events into app-wide handlers. Settings live in Preferences, and several setters
 * push the new value straight into the client or Car, so a change takes effect at once. The
 * lifecycle overrides pair up: OnSleep deactivates and disposes a loaded client, and OnStart and
 * OnResume bring that same object back and restart car reception. Log entries from any component
 * end up in one locked static collection.
 */
using SolroNex.Shared;
using SolroNex.Shared.Language;
using Microsoft.Maui.Controls;
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace ElnoDor.App
{
    public partial class App : Microsoft.Maui.Controls.Application
    {
        /// <summary>
        /// Created once in the constructor and kept for the life of the process; the Droid
        /// messaging service and the settings setters reach it through this field.
        /// </summary>
        public static SolroNex.Shared.Client client;
        /// <summary>
        /// Null when no saved dealer data exists, until SetDialer creates one.
        /// </summary>
        public static MobileDealerClient dealer;

        public App()
        {
            InitializeComponent();
            // Unhandled exceptions from any thread are only recorded in the in-memory log.
            AppDomain.CurrentDomain.UnhandledException += (sender, error) =>
            {
                AddLog("App()", error.ExceptionObject.ToString());
            };

            Current.Resources.Add("CallButtonNullToBoolConverter", new Views.Converter.CallButtonNullToBoolConverter());
            Current.Resources.Add("CallLabelNullToBoolConverter", new Views.Converter.CallLabelNullToBoolConverter());
            Current.Resources.Add("SellerTypeToImageConverter", new Views.Converter.SellerTypeToImageConverter());
            Current.Resources.Add("SourceTypeToImageConverter", new Views.Converter.SourceTypeToImageConverter());

            // Uses the two-letter ISO code of the UI culture, for example "de" for a German UI.
            Strings.Load(System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            // These static fields are set before the Client is constructed a few steps below, so
            // the new instance can pick them up.
            Client.DeviceOSVersion = Microsoft.Maui.Devices.DeviceInfo.VersionString;
            Client.DeviceModell = Microsoft.Maui.Devices.DeviceInfo.Model;
            Client.Device = "Android";
            Client.clientVersion = Microsoft.Maui.ApplicationModel.AppInfo.VersionString + " (" + MainApplication.GetVersionCode() + ")";
            client = new Client();
            // Writes through Preferences directly rather than through the SettingLand and
            // SettingPLZ setters, so loading user data does not call SetUserData back into the
            // client. The check compares the exact runtime type, so a subclass of UserData is
            // ignored.
            client.UserdataLoaded += (sender, e) =>
            {
                if (sender != null)
                {
                    Type type = sender.GetType();
                    if (type == typeof(UserData))
                    {
                        UserData userdata = (UserData)sender;
                        Microsoft.Maui.Storage.Preferences.Set("SettingLand", userdata.Land);
                        Microsoft.Maui.Storage.Preferences.Set("SettingPLZ", userdata.Plz);
                    }
                }
            };
            // Must run after client is assigned, because SetUserData does nothing while client is
            // null.
            SetUserData();
            Car.NettoPreisAnzeigen = SettingNettoPreisAnzeigen;
            //Aktiviert, die Autos mit den die neuerdings angelegt wurden ganz oben anzuzeigen:
            client.ShowNewCarsOnTop = SettingNeueFahrzeugeOben;
            client.AddLog += Client_AddLog;
            MainPage = new AppShell();

            dealer = MobileDealerClient.CreateFromSavedData();

            if (dealer != null)
                dealer.Call += Dialer_Call;
        }

        /// <summary>
        /// Builds user data only when both stored values are non-empty; otherwise any earlier
        /// client.userData stays as it is. For example, SettingLand "X" with SettingPLZ "" leaves
        /// the client untouched.
        /// </summary>
        private static void SetUserData()
        {
            if (client != null && SettingLand != null&& !SettingLand.Equals("") && SettingPLZ != null && !SettingPLZ.Equals(""))
            {
                UserData userData = new UserData();
                userData.Land = SettingLand;
                userData.Plz = SettingPLZ;
                client.userData = userData;
            }
        }

        private void Client_AddLog(object sender, EventArgs e)
        {
            // The cast assumes the client raises AddLog only with AddLogEventArgs; any other type
            // throws InvalidCastException here.
            Client.AddLogEventArgs logEventArgs = (Client.AddLogEventArgs)e;
            App.AddLog(logEventArgs.Funktion, logEventArgs.Log);
        }

        protected override void OnStart()
        {
            base.OnStart();
            StartReceiveCars();
        }

        protected override void OnSleep()
        {
            base.OnSleep();

            // A client that never finished loading is left alone rather than disposed.
            if(client!=null && client.loaded)
 		    {
                client.ApplicationOnDeactivated();

                client.Dispose();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (client != null)
            {
                StartReceiveCars();

                // The LizenzPage check runs after reception has been restarted, and the navigation
                // task is not awaited.
                if (client.Info != null && client.Info.Expired)
                    Shell.Current.GoToAsync("//LizenzPage");
            }
        }

        /// <summary>
        /// Shared by OnStart and OnResume; because OnSleep disposes a loaded client, the same
        /// object is run through SkipDisposed, ApplicationOnActivated and StartReceiveCars in that
        /// order.
        /// </summary>
        private void StartReceiveCars()
        {
            if (client != null)
            {
                if (client.loaded != false)
                {
                    client.SkipDisposed();

                    client.ApplicationOnActivated();

                    client.StartReceiveCars();
                }
                else
                {
                    // The entry is labelled "OnResume()" even when this method is reached from
                    // OnStart.
                    AddLog("OnResume()", "client.loaded = false");
                }
            }
        }

        /// <summary>
        /// AddLog serializes additions with a Monitor on this collection, and CollectionChanged is
        /// raised on whichever thread called AddLog.
        /// </summary>
        public static ObservableCollection<LogItem> log = new ObservableCollection<LogItem>();
        public static void AddLog(string subText, string logText)
        {
            try
            {
                Monitor.Enter(log);

                LogItem logItem = new LogItem();
                logItem.Text = logText;
                logItem.Funktion = subText;
                log.Add(logItem);
            }
            finally { Monitor.Exit(log); }
        }


        public static bool SettingNeueFahrzeugeOben
        {
            get { return Microsoft.Maui.Storage.Preferences.Get("SettingNeueFahrzeugeOben", false); }
            set
            {
                Microsoft.Maui.Storage.Preferences.Set("SettingNeueFahrzeugeOben", value);
                // Assumes the client already exists, since the setter dereferences it directly.
                client.ShowNewCarsOnTop = value; 
            }
        }

        public static bool SettingAutomatischScrollen
        {
            get { return Microsoft.Maui.Storage.Preferences.Get("SettingAutomatischScrollen", false); }
            set { Microsoft.Maui.Storage.Preferences.Set("SettingAutomatischScrollen", value); }
        }

        public static bool SettingVibration
        {
            get { return Microsoft.Maui.Storage.Preferences.Get("SettingVibration", true); }
            set { Microsoft.Maui.Storage.Preferences.Set("SettingVibration", value); }
        }

        public static bool SettingSound
        {
            get { return Microsoft.Maui.Storage.Preferences.Get("SettingSound", true); }
            set { Microsoft.Maui.Storage.Preferences.Set("SettingSound", value); }
        }

        public static string SettingPLZ
        {
            get { return Microsoft.Maui.Storage.Preferences.Get("SettingPLZ", ""); }
            // Each write re-runs SetUserData, so the client only receives user data once both this
            // value and SettingLand are non-empty.
            set 
            {
                Microsoft.Maui.Storage.Preferences.Set("SettingPLZ", value);
                SetUserData();
            }
        }

        public static string SettingLand
        {
            get { return Microsoft.Maui.Storage.Preferences.Get("SettingLand", ""); }
            set 
            {
                Microsoft.Maui.Storage.Preferences.Set("SettingLand", value);
                SetUserData();
            }
        }

        public static bool SettingNettoPreisAnzeigen
        {
            get { return Microsoft.Maui.Storage.Preferences.Get("SettingNettoPreisAnzeigen", false); }
            set 
            { 
                Microsoft.Maui.Storage.Preferences.Set("SettingNettoPreisAnzeigen", value);
                Car.NettoPreisAnzeigen = value; 
            }
        }

        /// <summary>
        /// The previous dealer is unsubscribed before it is disposed so it can no longer trigger
        /// calls; the handler is attached to the new one only after Connect returns.
        /// </summary>
        public static void SetDialer(string host, int port)
        {
            if (dealer != null)
            {
                dealer.Call -= Dialer_Call;
                dealer.Dispose();
            }

            dealer = new MobileDealerClient();
            dealer.Connect(host, port);
            dealer.Call += Dialer_Call;
        }

        private static void Dialer_Call(object sender, EventArgs e)
        {            
            // The cast assumes the dealer raises Call with PhonenumberEventArgs.
            PhonenumberEventArgs eArgs = (PhonenumberEventArgs)e;

            try
            {
                Services.PhoneDialer.CallPhone(eArgs.Number);
            }
            catch (Exception ex)
            {
                // Only the exception message is kept, not the stack trace.
                AddLog("App.Dialer_Call()",ex.Message);
            }
        }

        public async static Task OpenInBrowser(Car car)
        {
            if(car != null)
            {
                // An expired Info or removed contact data sends the user to LizenzPage instead of
                // opening car.Url; a null car does nothing at all.
                if (client.Info.Expired || client.Info.ContactDataRemoved)
                    await Shell.Current.GoToAsync("//LizenzPage");
                else
                {
                    // A relative or malformed car.Url makes the Uri constructor throw, and the
                    // exception reaches the caller awaiting this task.
                    Uri uri = new Uri(car.Url);
                    await Microsoft.Maui.ApplicationModel.Browser.Default.OpenAsync(uri, Microsoft.Maui.ApplicationModel.BrowserLaunchMode.SystemPreferred);
                }
            }
        }
	}
}
