using System.Collections.ObjectModel;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.Text;
using ElnoDor.Shared;
using SolroNex.DistanceCalculator;
using SolroNex.Shared.Konfiguration;

namespace SolroNex.Shared
{
    /// <summary>
    /// The app's connection to the search server (SOAP 1.1 on ServerMobileDevice.asmx). Results
    /// come as text: listings one Car line a line, filters one save line a line, the account's
    /// state as "Name TAB Value" lines named like the fields of UserInfo.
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
        // The setting ELNODOR_SERVER (host or host:port) replaces both hosts, see the constructor.
        public static string HostMain = "server.example";
        public static string HostHelp = "help.server.example";
        public static string ThisDeviceTokeString = "";

        public ObservableCollection<Car> FoundCars = new ObservableCollection<Car>();
        public ObservableCollection<Car> ParkingCars = new ObservableCollection<Car>();
        public ObservableCollection<FilterItem> SearchFilters = new ObservableCollection<FilterItem>();
        public UserInfo Info;
        public bool loaded;
        public bool ReceiveCarsRunning;
        public bool ShowNewCarsOnTop = true;
        public UserData userData;
        public string deviceID = Guid.NewGuid().ToString();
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

        // Milliseconds between two reads of the background reader.
        private const int ReadInterval = 1000;

        // The postal code tables are read once, on first use.
        private static readonly Lazy<Calculator> calculator = new Lazy<Calculator>(() => new Calculator());
        private readonly object sync = new object();
        // Held by a change to the account and by each round of the background reader.
        private readonly SemaphoreSlim changes = new SemaphoreSlim(1, 1);
        private bool disposed;
        private bool useHttps = true;
        private string lastInfoText = "";
        private long knownFilterIndex;
        private long knownFoundIndex;
        private long knownParkedIndex;
        private readonly List<DeleteCarItem> deleteCarItems = new List<DeleteCarItem>();

        public Client()
        {
            string server = Environment.GetEnvironmentVariable("ELNODOR_SERVER");
            if (!string.IsNullOrEmpty(server))
            {
                // These are statics, so every later Client uses the override too.
                HostMain = server;
                HostHelp = server;
            }
            CurrentHost = HostMain;
        }

        /// <summary>
        /// The text of the first element of that name (entities decoded), "" for an empty element,
        /// null when there is none. Inner markup, such as the string elements of a list result, is
        /// returned as it stands.
        /// </summary>
        public static string GetPropertyValue(string xml, string name)
        {
            if (xml == null)
            {
                return null;
            }
            int start = xml.IndexOf("<" + name, StringComparison.Ordinal);
            while (start > -1)
            {
                // next is the index just after "<" + name. Only '>', ' ' or '/' there counts as a
                // match, so a longer name that starts the same way is skipped. Example: in
                // "<aResult>" with name "aResult", start 0 gives next 8, and xml[8] is '>'.
                int next = start + name.Length + 1;
                if (next < xml.Length && (xml[next] == '>' || xml[next] == ' ' || xml[next] == '/'))
                {
                    break;
                }
                start = xml.IndexOf("<" + name, next, StringComparison.Ordinal);
            }
            if (start < 0)
            {
                return null;
            }
            int close = xml.IndexOf('>', start);
            if (close < 0)
            {
                return null;
            }
            // This covers "<name/>" and "<name />". An empty element gives "", while a missing one
            // gives null.
            if (xml[close - 1] == '/')
            {
                return "";
            }
            int end = xml.IndexOf("</" + name + ">", close, StringComparison.Ordinal);
            if (end < 0)
            {
                return null;
            }
            return WebUtility.HtmlDecode(xml.Substring(close + 1, end - close - 1));
        }

        public void Login(string user, string password)
        {
            Username = user;
            Password = password;
            // The call returns at once. The work and both result events run on a pool thread, not
            // on the caller's thread.
            Task.Run(() =>
            {
                LoginEventArgs error = null;
                try
                {
                    SelectHost();
                    string answer = CallUser("Login", "device", Device, "osVersion", DeviceOSVersion, "modell", DeviceModell, "clientVersion", clientVersion);
                    // A missing or empty LoginResult is taken as a refused login.
                    if (string.IsNullOrEmpty(answer))
                    {
                        error = new LoginEventArgs();
                    }
                    else
                    {
                        Dictionary<string, string> values = ApplyInfo(answer);
                        // A blocked account, or an expired one that may not connect when expired,
                        // is refused even though the server answered.
                        if (Info.Gesperrt || (Info.Expired && !Info.CanConnectIfExpired))
                        {
                            error = new LoginEventArgs(Info);
                        }
                        else
                        {
                            UserData data = new UserData();
                            data.Land = values.GetValueOrDefault("Land", "");
                            data.Plz = values.GetValueOrDefault("Plz", "");
                            userData = data;
                            UserdataLoaded?.Invoke(data, EventArgs.Empty);

                            // These loads use CallChanged and throw on a missing answer, which
                            // ends in LoggedInError with loaded still false.
                            LoadFilters();
                            LoadFoundCars();
                            LoadParkedCars();

                            // A token given before the login is sent now; else the server's one
                            // for this device stands.
                            if (DeviceToken.Equals(""))
                            {
                                DeviceToken = values.GetValueOrDefault("DeviceToken", "");
                            }
                            else
                            {
                                CallUser("SetDeviceToken", "token", DeviceToken);
                            }
                            lock (sync)
                            {
                                // Clearing disposed lets a reader stopped by an earlier Logout
                                // start again. Login itself starts no reader; StartReceiveCars
                                // does.
                                disposed = false;
                                loaded = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WriteLog("Client.Login()", ex.Message);
                    error = new LoginEventArgs(ex);
                }

                // Exactly one of the two events fires per call.
                if (error != null)
                {
                    LoggedInError?.Invoke(this, error);
                }
                else
                {
                    LoggedInSuccessfully?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        /// <summary>
        /// Tells the server this device has left and stops the reader; the stored login stays
        /// with the caller.
        /// </summary>
        public void Logout()
        {
            try
            {
                // A failing call is only logged, so the local state is always reset.
                CallUser("Logout");
            }
            catch (Exception ex)
            {
                WriteLog("Client.Logout()", ex.Message);
            }
            loaded = false;
            Dispose();
        }

        public Task<EnumRegResult> RegisterAsync(string email, string password, string vorname, string name, string strasse, string plz, string ort, string land, string telefon)
        {
            return Task.Run(() =>
            {
                try
                {
                    SelectHost();
                    string answer = Call("Register", "email", email, "password", password, "vorname", vorname, "name", name, "strasse", strasse, "plz", plz, "ort", ort, "land", land, "telefon", telefon, "deviceID", deviceID);
                    // The answer is the number of an EnumRegResult. A null or non-numeric answer
                    // throws, is logged and faults the task.
                    return (EnumRegResult)int.Parse(answer);
                }
                catch (Exception ex)
                {
                    WriteLog("Client.RegisterAsync()", ex.Message);
                    throw;
                }
            });
        }

        /// <summary>
        /// Starts the one background reader unless it already runs.
        /// </summary>
        public void StartReceiveCars()
        {
            lock (sync)
            {
                // The flag is checked and set under one lock, so two callers cannot start two
                // readers.
                if (ReceiveCarsRunning || disposed)
                {
                    return;
                }
                ReceiveCarsRunning = true;
            }
            Thread thread = new Thread(ReadCarsThread);
            thread.IsBackground = true;
            thread.Start();
        }

        public void SkipDisposed()
        {
            lock (sync)
            {
                disposed = false;
            }
        }

        public void ApplicationOnActivated()
        {
            SendDeviceState(true);
        }

        public void ApplicationOnDeactivated()
        {
            SendDeviceState(false);
        }

        /// <summary>
        /// Stops the background reader; SkipDisposed and StartReceiveCars start it again.
        /// </summary>
        public void Dispose()
        {
            lock (sync)
            {
                disposed = true;
                // ReceiveCarsRunning stays true until the reader sees the flag and returns. Until
                // then StartReceiveCars starts no second reader.
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>
        /// Removes the car at once; the deletion goes to the server in the background and is
        /// kept until the server has it.
        /// </summary>
        public void DeleteCar(Car car)
        {
            bool parked = ParkingCars.Contains(car);
            ObservableCollection<Car> list = parked ? ParkingCars : FoundCars;
            lock (list)
            {
                list.Remove(car);
            }
            lock (deleteCarItems)
            {
                // The item is queued before the send. A send that fails leaves it for the reader,
                // which sends the queue at every round.
                deleteCarItems.Add(new DeleteCarItem(car, parked));
            }
            CarDeleted?.Invoke(car, EventArgs.Empty);
            Task.Run(() =>
            {
                // This pool thread blocks while a reader round or a change holds the semaphore.
                changes.Wait();
                try
                {
                    SendDeletedCars();
                }
                catch (Exception ex)
                {
                    WriteLog("Client.DeleteCar()", ex.Message);
                }
                finally
                {
                    changes.Release();
                }
            });
        }

        public async Task ParkCarAsync(Car car)
        {
            await ChangeAsync(values =>
            {
                knownFoundIndex = Info.FoundCarsChangedIndex;
                knownParkedIndex = Info.ParkingCarsChangedIndex;
                lock (FoundCars)
                {
                    FoundCars.Remove(car);
                }
                lock (ParkingCars)
                {
                    ParkingCars.Add(car);
                }
            }, "ParkCar", "carID", car.databaseID.ToString());
            CarParked?.Invoke(car, EventArgs.Empty);
        }

        public async Task ClearFoundCarsAsync()
        {
            await ChangeAsync(values =>
            {
                knownFoundIndex = Info.FoundCarsChangedIndex;
                lock (FoundCars)
                {
                    FoundCars.Clear();
                }
            }, "ClearFoundCars");
            FoundCarsReloaded?.Invoke(this, EventArgs.Empty);
        }

        public async Task ClearParkedCarsAsync()
        {
            await ChangeAsync(values =>
            {
                knownParkedIndex = Info.ParkingCarsChangedIndex;
                lock (ParkingCars)
                {
                    ParkingCars.Clear();
                }
            }, "ClearParkedCars");
            ParkedCarsReloaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Saves a new filter; it gets the ID the server gives it.
        /// </summary>
        public async Task AddFilterAsync(FilterItem filter)
        {
            // This is raised before the call, even when the call then fails.
            BevoreFilterAdded?.Invoke(filter, EventArgs.Empty);
            await ChangeAsync(values =>
            {
                knownFilterIndex = Info.FilterChangedIndex;
                // A missing NewFilterID throws KeyNotFoundException to the caller, and the filter
                // is not added.
                filter.ID = long.Parse(values["NewFilterID"]);
                lock (SearchFilters)
                {
                    SearchFilters.Add(filter);
                }
            }, "AddFilter", "filter", filter.ToSaveString());
            FilterAdded?.Invoke(filter, EventArgs.Empty);
        }

        public async Task UpdateFilterAsync(FilterItem filter)
        {
            await ChangeAsync(values => knownFilterIndex = Info.FilterChangedIndex, "UpdateFilter", "filter", filter.ToSaveString());
        }

        public async Task DeleteFilterAsync(FilterItem filter)
        {
            await ChangeAsync(values =>
            {
                knownFilterIndex = Info.FilterChangedIndex;
                lock (SearchFilters)
                {
                    SearchFilters.Remove(filter);
                }
            }, "DeleteFilter", "filterID", filter.ID.ToString());
            FilterDeleted?.Invoke(filter, EventArgs.Empty);
        }

        /// <summary>
        /// Sends one change and applies its answer while the background reader waits, so the
        /// reader never reloads a list from a change index that this change moved.
        /// </summary>
        private async Task ChangeAsync(Action<Dictionary<string, string>> apply, string op, params string[] nameValues)
        {
            await changes.WaitAsync();
            try
            {
                string answer = await Task.Run(() => CallChanged(op, nameValues));
                // apply runs after ApplyInfo, so Info already holds the change indexes this call
                // produced. Copying them into the known indexes tells the reader the local list
                // already matches. If the call throws, apply never runs and the exception reaches
                // the caller.
                apply(ApplyInfo(answer));
            }
            finally
            {
                changes.Release();
            }
        }

        /// <summary>
        /// Sends a purchase for the server to check; the answer goes to the log and Info is read
        /// again.
        /// </summary>
        public void CheckPaymentToken(string base64Token, string platform)
        {
            Task.Run(() =>
            {
                try
                {
                    string answer = CallUser("CheckPaymentToken", "token", base64Token, "platform", platform);
                    // A null answer counts as refused. ReadInfo afterwards brings Info up to date
                    // with what the server decided.
                    if ("true".Equals(answer, StringComparison.OrdinalIgnoreCase))
                    {
                        WriteLog("Client.CheckPaymentToken()", "Zahlung bestätigt");
                    }
                    else
                    {
                        WriteLog("Client.CheckPaymentToken()", "Zahlung abgelehnt");
                    }
                    ReadInfo();
                }
                catch (Exception ex)
                {
                    WriteLog("Client.CheckPaymentToken()", ex.Message);
                }
            });
        }

        /// <summary>
        /// Keeps the token ("" switches notifications off) and sends it once logged in.
        /// </summary>
        public async Task SendDeviceTokenForNotificationsAsync(string token)
        {
            DeviceToken = token ?? "";
            // Before login the token is only kept; Login sends it.
            if (loaded)
            {
                await Task.Run(() => CallChanged("SetDeviceToken", "token", DeviceToken));
            }
        }

        public void SendDeviceTokenForNotifications(string token)
        {
            // Nothing awaits this task. With OnlyOnFaulted, task.Exception is set, and a failure
            // is only logged.
            SendDeviceTokenForNotificationsAsync(token).ContinueWith(task =>
            {
                WriteLog("Client.SendDeviceTokenForNotifications()", task.Exception.InnerException.Message);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Sets the distance to the seller from the user's country and postal code (-1 when
        /// unknown).
        /// </summary>
        public void UpdateCarParameter(Car car)
        {
            UserData data = userData;
            if (data == null || car == null)
            {
                return;
            }
            car.EntfernungZumVerkaufer = calculator.Value.CalculateDistance(data.LandAbkürzung, data.Plz, car.land, car.plz);
        }

        private void ReadCarsThread()
        {
            while (true)
            {
                lock (sync)
                {
                    if (disposed)
                    {
                        ReceiveCarsRunning = false;
                        return;
                    }
                }
                ThreadReadCarsDate = DateTime.Now;
                // The semaphore is held for the whole round, so a ChangeAsync waits until the
                // round ends. A round never starts while a change is between its call and its
                // apply.
                changes.Wait();
                try
                {
                    // Pending deletions go out before the state is read. A list reloaded first
                    // would bring back cars the user already removed here. The delete answer also
                    // moves the known index, so that reload is skipped.
                    SendDeletedCars();
                    if (!ReadInfo())
                    {
                        lock (sync)
                        {
                            loaded = false;
                            disposed = true;
                            ReceiveCarsRunning = false;
                        }
                        LoggedOut?.Invoke(this, EventArgs.Empty);
                        return;
                    }
                    // While another client is online only the state is read; list reloads, stop
                    // notices and new cars wait.
                    if (!OtherClientOnline)
                    {
                        ReadChanges();
                    }
                }
                catch (Exception ex)
                {
                    WriteLog("Client.ReadCarsThread()", ex.Message);
                    // UserInfoChanged fires once per outage, not on every failing round. The next
                    // successful ReadInfo clears the flag.
                    if (!InternetError)
                    {
                        InternetError = true;
                        UserInfoChanged?.Invoke(this, EventArgs.Empty);
                    }
                    // The hosts are probed while the semaphore is still held, so a ChangeAsync
                    // waits for the probe too.
                    TrySelectHostAgain();
                }
                finally
                {
                    changes.Release();
                }
                lock (sync)
                {
                    if (!disposed)
                    {
                        // Monitor.Wait gives up sync while it waits. Dispose can then take the
                        // lock, and its PulseAll ends the wait at once rather than after
                        // ReadInterval.
                        Monitor.Wait(sync, ReadInterval);
                    }
                }
            }
        }

        /// <summary>
        /// Reloads each list whose change index moved, reports a stopped search on each round,
        /// then adds the new found cars.
        /// </summary>
        private void ReadChanges()
        {
            if (Info.FilterChangedIndex != knownFilterIndex)
            {
                LoadFilters();
                FilterReloaded?.Invoke(this, EventArgs.Empty);
            }
            if (Info.FoundCarsChangedIndex != knownFoundIndex)
            {
                LoadFoundCars();
                FoundCarsReloaded?.Invoke(this, EventArgs.Empty);
            }
            if (Info.ParkingCarsChangedIndex != knownParkedIndex)
            {
                LoadParkedCars();
                ParkedCarsReloaded?.Invoke(this, EventArgs.Empty);
            }

            CarsCountLimitReached = Info.CountCarsReached;
            // This is raised at every round while the search stands still, not just once.
            if (!Info.SearchRunning || CarsCountLimitReached)
            {
                SearchStopped?.Invoke(this, EventArgs.Empty);
            }

            List<Car> cars = ReadCars(CallChanged("GetNewCars"));
            if (cars.Count > 0)
            {
                lock (FoundCars)
                {
                    foreach (Car car in cars)
                    {
                        if (ShowNewCarsOnTop)
                        {
                            // Each new car goes to index 0 in turn. With found [x] and new cars a,
                            // b, the list becomes [b, a, x], with the last one sent on top.
                            FoundCars.Insert(0, car);
                        }
                        else
                        {
                            FoundCars.Add(car);
                        }
                    }
                }
                NewCarsReceived?.Invoke(this, new NewCarsReceivedEventArgs(cars));
            }
        }

        /// <summary>
        /// Reads the account's state; false when the server no longer knows the login.
        /// </summary>
        private bool ReadInfo()
        {
            string answer = CallUser("GetUserInfo");
            if (string.IsNullOrEmpty(answer))
            {
                return false;
            }
            Dictionary<string, string> values = ApplyInfo(answer);
            // The server's clock moves at every read and is no change.
            values.Remove("ServerDate");
            string state = string.Join("\n", values.Values);
            // After an outage the first good read counts as a change, so UserInfoChanged tells
            // listeners the connection is back even when no value moved.
            bool changed = !state.Equals(lastInfoText) || InternetError;
            InternetError = false;
            lastInfoText = state;
            if (changed)
            {
                UserInfoChanged?.Invoke(this, EventArgs.Empty);
            }
            return true;
        }

        /// <summary>
        /// Fills a new Info from "Name TAB Value" lines, fields by name; returns all lines.
        /// </summary>
        private Dictionary<string, string> ApplyInfo(string text)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string line in text.Split('\n'))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0)
                {
                    // A later line with the same name overwrites an earlier one. Lines with no
                    // tab, or with a tab at the start, are skipped. A trailing '\r' from CRLF is
                    // cut.
                    values[line.Substring(0, tab)] = line.Substring(tab + 1).TrimEnd('\r');
                }
            }

            UserInfo info = new UserInfo();
            foreach (FieldInfo field in typeof(UserInfo).GetFields())
            {
                if (!values.TryGetValue(field.Name, out string value))
                {
                    continue;
                }
                try
                {
                    if (field.FieldType == typeof(KonfigurationManager))
                    {
                        field.SetValue(info, new KonfigurationManager(value));
                    }
                    else if (field.FieldType.IsEnum)
                    {
                        // Enum.Parse takes a member name or its number and throws on anything
                        // else; the catch below logs that.
                        field.SetValue(info, Enum.Parse(field.FieldType, value));
                    }
                    else
                    {
                        // Text is read with de-DE, so "1,5" becomes 1.5 for a double field. A
                        // value that does not convert is logged and that field keeps its default;
                        // the other fields still fill.
                        field.SetValue(info, Convert.ChangeType(value, field.FieldType, culture));
                    }
                }
                catch (Exception ex)
                {
                    WriteLog("Client.ApplyInfo()", field.Name + ": " + ex.Message);
                }
            }
            // Info is replaced as a whole, so readers see either the old object or the new one,
            // never one half filled. A name absent from this answer falls back to UserInfo's
            // default rather than keeping the previous value.
            Info = info;

            if (values.TryGetValue("ServerDate", out string date))
            {
                CurrentDate = DateTime.Parse(date, culture);
            }
            // Only the exact text "True" counts, and a missing line means false.
            OtherClientOnline = values.GetValueOrDefault("OtherClientOnline", "False").Equals("True");
            // Without a PayUrl line the previous value stays.
            DebugPUrl = values.GetValueOrDefault("PayUrl", DebugPUrl);
            return values;
        }

        private void LoadFilters()
        {
            string answer = CallChanged("GetFilters");
            // The known index is set only after the call returns, so a failed load keeps the old
            // index and the next round tries again. Info here is the one last read, not this
            // answer.
            knownFilterIndex = Info.FilterChangedIndex;
            lock (SearchFilters)
            {
                SearchFilters.Clear();
                foreach (string line in answer.Split('\n'))
                {
                    if (line.Trim().Length > 0)
                    {
                        try
                        {
                            // Blank lines are skipped, and a line that does not parse is logged
                            // and dropped. The list can therefore hold fewer filters than there
                            // are lines.
                            SearchFilters.Add(FilterItem.fromString(line.TrimEnd('\r')));
                        }
                        catch (Exception ex)
                        {
                            WriteLog("Client.LoadFilters()", ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The server keeps found cars oldest first.
        /// </summary>
        private void LoadFoundCars()
        {
            List<Car> cars = ReadCars(CallChanged("GetFoundCars"));
            knownFoundIndex = Info.FoundCarsChangedIndex;
            if (ShowNewCarsOnTop)
            {
                // The list is reversed so the newest car comes first, the same order that
                // ReadChanges keeps by inserting at index 0.
                cars.Reverse();
            }
            lock (FoundCars)
            {
                FoundCars.Clear();
                foreach (Car car in cars)
                {
                    FoundCars.Add(car);
                }
            }
        }

        private void LoadParkedCars()
        {
            List<Car> cars = ReadCars(CallChanged("GetParkedCars"));
            knownParkedIndex = Info.ParkingCarsChangedIndex;
            lock (ParkingCars)
            {
                ParkingCars.Clear();
                foreach (Car car in cars)
                {
                    ParkingCars.Add(car);
                }
            }
        }

        private List<Car> ReadCars(string text)
        {
            List<Car> cars = new List<Car>();
            foreach (string line in text.Split('\n'))
            {
                if (line.Trim().Length > 0)
                {
                    try
                    {
                        Car car = Car.fromString(line.TrimEnd('\r'));
                        UpdateCarParameter(car);
                        cars.Add(car);
                    }
                    catch (Exception ex)
                    {
                        WriteLog("Client.ReadCars()", ex.Message);
                    }
                }
            }
            return cars;
        }

        /// <summary>
        /// Sends the deletions not yet sent, found and parked cars apart; what fails stays queued.
        /// </summary>
        private void SendDeletedCars()
        {
            // The server takes one parked flag per call, so found and parked deletions go out in
            // two calls.
            foreach (bool parked in new bool[] { false, true })
            {
                List<DeleteCarItem> items;
                lock (deleteCarItems)
                {
                    items = deleteCarItems.FindAll(x => x.parkedCar == parked);
                }
                if (items.Count > 0)
                {
                    // Cars 12 and 15 give "12;15".
                    string ids = string.Join(";", items.ConvertAll(x => x.car.databaseID.ToString()));
                    ApplyInfo(CallChanged("DeleteCars", "carIDs", ids, "parked", parked.ToString()));
                    if (parked)
                    {
                        // The index comes from the delete answer, so the reader does not reload a
                        // list that already lacks these cars.
                        knownParkedIndex = Info.ParkingCarsChangedIndex;
                    }
                    else
                    {
                        knownFoundIndex = Info.FoundCarsChangedIndex;
                    }
                    lock (deleteCarItems)
                    {
                        // Only the items of this batch are removed; deletions queued during the
                        // call stay for the next send. When the call throws, nothing is removed
                        // and the parked batch waits for the next round.
                        deleteCarItems.RemoveAll(x => items.Contains(x));
                    }
                }
            }
        }

        private void SendDeviceState(bool online)
        {
            if (!loaded)
            {
                return;
            }
            Task.Run(() =>
            {
                try
                {
                    CallUser("SetDeviceState", "online", online.ToString());
                }
                catch (Exception ex)
                {
                    WriteLog("Client.SendDeviceState()", ex.Message);
                }
            });
        }

        /// <summary>
        /// With AutoSetHost the first of HostMain and HostHelp that answers; else CurrentHost. The
        /// tester also tells whether the host speaks HTTPS.
        /// </summary>
        private void SelectHost()
        {
            // With ELNODOR_SERVER set, both entries are the same host, so a failing server is
            // tried twice.
            string[] hosts = AutoSetHost ? new string[] { HostMain, HostHelp } : new string[] { CurrentHost };
            foreach (string host in hosts)
            {
                ConnectionTester tester = new ConnectionTester(host, AddressFamily.InterNetwork, 0);
                // This polls every 20 ms and blocks the calling thread until the tester finishes;
                // SelectHost itself sets no time limit.
                while (!tester.Finisht)
                {
                    Thread.Sleep(20);
                }
                if (tester.Passed)
                {
                    CurrentHost = host;
                    useHttps = tester.UsedHTTPS;
                    return;
                }
            }
            // This is thrown when no host answers. Login reports it as LoggedInError, while the
            // reader only logs it.
            throw new WebException("Keine Verbindung zum Server " + string.Join(", ", hosts));
        }

        private void TrySelectHostAgain()
        {
            try
            {
                SelectHost();
            }
            catch (Exception ex)
            {
                WriteLog("Client.SelectHost()", ex.Message);
            }
        }

        /// <summary>
        /// An operation that needs a known login: an empty answer means the server refused it.
        /// </summary>
        private string CallChanged(string op, params string[] nameValues)
        {
            string answer = CallUser(op, nameValues);
            // Only a missing result element (null) throws. An empty result passes through, so
            // GetNewCars with no new cars gives an empty list, not an error.
            if (answer == null)
            {
                throw new WebException(op + ": keine Antwort");
            }
            return answer;
        }

        private string CallUser(string op, params string[] nameValues)
        {
            // Every user call carries the login and this instance's deviceID ahead of its own
            // pairs.
            List<string> all = new List<string> { "username", Username, "password", Password, "deviceID", deviceID };
            all.AddRange(nameValues);
            return Call(op, all.ToArray());
        }

        /// <summary>
        /// Posts one SOAP 1.1 call and returns the text of its OpResult element.
        /// </summary>
        private string Call(string op, params string[] nameValues)
        {
            StringBuilder body = new StringBuilder();
            body.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            body.Append("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
            body.Append("<soap:Body><" + op + " xmlns=\"http://tempuri.org/\">");
            // Pairs run name, then value, and an odd last name without a value is dropped. Values
            // are XML-escaped and a null is sent as an empty element; names and op go in as they
            // stand.
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
            {
                body.Append("<" + nameValues[i] + ">" + SecurityElement.Escape(nameValues[i + 1] ?? "") + "</" + nameValues[i] + ">");
            }
            body.Append("</" + op + "></soap:Body></soap:Envelope>");

            // The scheme follows what the last successful host probe found; before any probe it is
            // HTTPS.
            string url = (useHttps ? "https://" : "http://") + CurrentHost + "/ServerMobileDevice.asmx";
            using (WebClient wc = new WebClient())
            {
                wc.Timeout = 15000;
                wc.Encoding = Encoding.UTF8;
                wc.Headers.Add("Content-Type", "text/xml; charset=utf-8");
                wc.Headers.Add("SOAPAction", "\"http://tempuri.org/" + op + "\"");
                return GetPropertyValue(wc.UploadString(url, body.ToString()), op + "Result");
            }
        }

        private void WriteLog(string funktion, string text)
        {
            AddLog?.Invoke(this, new AddLogEventArgs(funktion, text));
        }
    }
}
