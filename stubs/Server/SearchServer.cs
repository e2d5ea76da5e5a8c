// Part of the search server replacement (see Program.cs): the HTTP/SOAP side, the operations and
// the feed watcher. Tests start it in-process: new SearchServer(port, folder).
using System.Net;
using System.Reflection;
using System.Security;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Linq;
using SolroNex.Shared;

namespace ElnoDor.Server
{
    public class SearchServer : IDisposable
    {
        public readonly int Port;
        public readonly string DataFile;
        public readonly string FeedFile;
        public Action<string> Log = text => { };

        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = true,
            Converters = { new JsonStringEnumConverter() }
        };
        private readonly HttpListener listener = new HttpListener();
        private ServerData data = new ServerData();
        private bool running;

        public SearchServer(int port, string folder, string feedFile = null)
        {
            Port = port;
            Directory.CreateDirectory(folder);
            DataFile = Path.Combine(folder, "server.json");
            FeedFile = feedFile ?? Path.Combine(folder, "feed.txt");
        }

        public void Start()
        {
            if (File.Exists(DataFile))
            {
                data = JsonSerializer.Deserialize<ServerData>(File.ReadAllText(DataFile), jsonOptions);
            }
            if (!File.Exists(FeedFile))
            {
                File.WriteAllText(FeedFile, "");
            }
            Save();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            running = true;
            new Thread(Listen) { IsBackground = true }.Start();
            new Thread(WatchFeed) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            running = false;
            listener.Close();
        }

        private void Listen()
        {
            while (running)
            {
                try
                {
                    HttpListenerContext context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
                catch (Exception ex)
                {
                    if (running)
                    {
                        Log("Listen: " + ex.Message);
                    }
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string service = context.Request.Url.AbsolutePath.TrimStart('/');
            int status = 200;
            string body;
            try
            {
                if (!service.Equals("ServerMobileDevice.asmx", StringComparison.OrdinalIgnoreCase) && !service.Equals("FenvoNixClientService.asmx", StringComparison.OrdinalIgnoreCase))
                {
                    status = 404;
                    body = "Not found";
                }
                else if (context.Request.HttpMethod != "POST")
                {
                    body = "<html><body>" + service + " (search server replacement)</body></html>";
                }
                else
                {
                    string request = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    XElement call = XDocument.Parse(request).Descendants().First(e => e.Name.LocalName == "Body").Elements().First();
                    Dictionary<string, string> p = new Dictionary<string, string>();
                    foreach (XElement e in call.Elements())
                    {
                        p[e.Name.LocalName] = e.Value;
                    }
                    string op = call.Name.LocalName;
                    object result;
                    lock (data)
                    {
                        result = Dispatch(op, p);
                    }
                    string text = result is List<string> list
                        ? string.Concat(list.Select(x => "<string>" + SecurityElement.Escape(x) + "</string>"))
                        : SecurityElement.Escape((string)result);
                    body = Envelope("<" + op + "Response xmlns=\"http://tempuri.org/\"><" + op + "Result>" + text + "</" + op + "Result></" + op + "Response>");
                }
            }
            catch (Exception ex)
            {
                Log("Fault: " + ex.Message);
                status = 500;
                body = Envelope("<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + SecurityElement.Escape(ex.Message) + "</faultstring></soap:Fault>");
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static string Envelope(string content)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>" + content + "</soap:Body></soap:Envelope>";
        }

        private object Dispatch(string op, Dictionary<string, string> p)
        {
            string deviceID = p.GetValueOrDefault("deviceID", "");
            if (op == "Register")
            {
                return ((int)Register(p)).ToString();
            }
            Account a = data.Accounts.Find(x => x.Username.Equals(p.GetValueOrDefault("username", ""), StringComparison.OrdinalIgnoreCase) && x.Password == p.GetValueOrDefault("password", ""));
            if (a == null)
            {
                if (op == "Login" || op == "GetUserInfo")
                {
                    return "";
                }
                throw new Exception("Zugangsdaten unbekannt");
            }
            if (!a.Devices.TryGetValue(deviceID, out DeviceState device))
            {
                device = new DeviceState();
                a.Devices[deviceID] = device;
            }
            device.LastSeen = DateTime.Now;
            string extra = "";
            switch (op)
            {
                case "Login":
                    a.ActiveDevice = deviceID;
                    device.Online = true;
                    device.Device = p.GetValueOrDefault("device", "");
                    device.OSVersion = p.GetValueOrDefault("osVersion", "");
                    device.Modell = p.GetValueOrDefault("modell", "");
                    device.ClientVersion = p.GetValueOrDefault("clientVersion", "");
                    device.NewCars.Clear();
                    break;
                case "GetUserInfo":
                    return Info(a, deviceID);
                case "Logout":
                    device.Online = false;
                    if (a.ActiveDevice == deviceID)
                    {
                        a.ActiveDevice = "";
                    }
                    break;
                case "SetDeviceState":
                    device.Online = bool.Parse(p["online"]);
                    break;
                case "SetDeviceToken":
                    device.Token = p.GetValueOrDefault("token", "");
                    break;
                case "CheckPaymentToken":
                    // The licence side: no purchase is ever confirmed here.
                    Log("CheckPaymentToken refused for " + a.Username);
                    return "false";
                case "GetFilters":
                    return string.Join("\n", a.Filters);
                case "AddFilter":
                    if (a.Filters.Count >= a.MaxFilters)
                    {
                        throw new Exception("Maximale Anzahl Filter erreicht");
                    }
                    FilterItem added = FilterItem.fromString(p["filter"]);
                    added.ID = data.NextFilterID++;
                    a.Filters.Add(added.ToSaveString());
                    a.FilterChangedIndex++;
                    extra = "\nNewFilterID\t" + added.ID;
                    break;
                case "UpdateFilter":
                    FilterItem updated = FilterItem.fromString(p["filter"]);
                    int index = a.Filters.FindIndex(x => FilterItem.fromString(x).ID == updated.ID);
                    if (index < 0)
                    {
                        throw new Exception("Filter unbekannt");
                    }
                    a.Filters[index] = updated.ToSaveString();
                    a.FilterChangedIndex++;
                    break;
                case "DeleteFilter":
                    a.Filters.RemoveAll(x => FilterItem.fromString(x).ID == long.Parse(p["filterID"]));
                    a.FilterChangedIndex++;
                    break;
                case "GetFoundCars":
                    device.NewCars.Clear();
                    return string.Join("\n", a.FoundCars);
                case "GetParkedCars":
                    return string.Join("\n", a.ParkedCars);
                case "GetNewCars":
                    if (a.ActiveDevice != deviceID)
                    {
                        return "";
                    }
                    List<string> lines = a.FoundCars.FindAll(x => device.NewCars.Contains(CarID(x)));
                    // Asked every second by each app: the data file is written only when there was news.
                    if (device.NewCars.Count > 0)
                    {
                        device.NewCars.Clear();
                        Save();
                    }
                    return string.Join("\n", lines);
                case "ParkCar":
                    long carID = long.Parse(p["carID"]);
                    List<string> parked = a.FoundCars.FindAll(x => CarID(x) == carID);
                    if (parked.Count == 0)
                    {
                        // A comparable car (AnalysePage) is not among the found cars: the feed holds it.
                        parked = File.ReadAllLines(FeedFile).Where(x => ParseCar(x)?.databaseID == carID).Take(1).ToList();
                    }
                    a.ParkedCars.AddRange(parked);
                    a.FoundCars.RemoveAll(x => CarID(x) == carID);
                    a.FoundCarsChangedIndex++;
                    a.ParkingCarsChangedIndex++;
                    break;
                case "DeleteCars":
                    HashSet<long> ids = p["carIDs"].Split(';', StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToHashSet();
                    if (bool.Parse(p["parked"]))
                    {
                        a.ParkedCars.RemoveAll(x => ids.Contains(CarID(x)));
                        a.ParkingCarsChangedIndex++;
                    }
                    else
                    {
                        a.FoundCars.RemoveAll(x => ids.Contains(CarID(x)));
                        a.FoundCarsChangedIndex++;
                    }
                    break;
                case "ClearFoundCars":
                    a.FoundCars.Clear();
                    a.FoundCarsChangedIndex++;
                    break;
                case "ClearParkedCars":
                    a.ParkedCars.Clear();
                    a.ParkingCarsChangedIndex++;
                    break;
                case "CombineFilterWithCar":
                    FilterItem saved = FilterItem.fromString(FromBase64(p["FilterItemString"]));
                    return Matcher.Combine(saved, Car.fromString(FromBase64(p["CarString"]))).ToSaveString();
                case "GetAllCarsFromFilter":
                    return ComparableCars(FilterItem.fromString(FromBase64(p["carfilter"])), Car.fromString(FromBase64(p["carToCompareString"])));
                default:
                    throw new Exception("Unbekannte Operation " + op);
            }
            Save();
            return Info(a, deviceID) + extra;
        }

        /// <summary>
        /// A new account is unpaid: its licence has run out already, and it may still connect so
        /// the licence page shows.
        /// </summary>
        private EnumRegResult Register(Dictionary<string, string> p)
        {
            string email = p.GetValueOrDefault("email", "").Trim();
            string deviceID = p.GetValueOrDefault("deviceID", "");
            if (deviceID == "")
            {
                return EnumRegResult.DeviceIDError;
            }
            if (!email.Contains('@') || !email.Contains('.'))
            {
                return EnumRegResult.EmailAddressError;
            }
            if (p.GetValueOrDefault("password", "").Length < 4)
            {
                return EnumRegResult.PasswordError;
            }
            if (data.Accounts.Exists(x => x.Username.Equals(email, StringComparison.OrdinalIgnoreCase)))
            {
                return EnumRegResult.AlreadyExist;
            }
            if (data.Accounts.Exists(x => x.RegisteredByDevice == deviceID))
            {
                return EnumRegResult.AlreadyRegistered;
            }
            Account a = new Account();
            a.Username = email;
            a.Password = p["password"];
            a.Vorname = p.GetValueOrDefault("vorname", "");
            a.Name = p.GetValueOrDefault("name", "");
            a.Strasse = p.GetValueOrDefault("strasse", "");
            a.Plz = p.GetValueOrDefault("plz", "");
            a.Ort = p.GetValueOrDefault("ort", "");
            a.Land = p.GetValueOrDefault("land", "");
            a.Telefon = p.GetValueOrDefault("telefon", "");
            a.RegisteredByDevice = deviceID;
            a.Kundennummer = (10001 + data.Accounts.Count).ToString();
            a.PayTo = DateTime.Now;
            data.Accounts.Add(a);
            Save();
            return EnumRegResult.OK;
        }

        /// <summary>
        /// The account's state as "Name TAB Value" lines: every field of UserInfo, then what the
        /// Client keeps beside it.
        /// </summary>
        private string Info(Account a, string deviceID)
        {
            UserInfo info = new UserInfo();
            info.Kundennummer = a.Kundennummer;
            info.PayTo = a.PayTo;
            info.LicenseType = a.LicenseType;
            info.CurrentLicenseType = a.LicenseType;
            info.MaxCars = a.MaxCars;
            info.MaxFilters = a.MaxFilters;
            info.FilterChangedIndex = a.FilterChangedIndex;
            info.FoundCarsChangedIndex = a.FoundCarsChangedIndex;
            info.ParkingCarsChangedIndex = a.ParkingCarsChangedIndex;
            info.Expired = a.PayTo <= DateTime.Now;
            info.Gesperrt = a.Gesperrt;
            info.SearchRunning = a.LicenceRuns;
            info.CountCarsReached = a.FoundCars.Count >= a.MaxCars;
            info.ContactDataRemoved = a.ContactDataRemoved;
            info.PaymentPending = a.PaymentPending;
            info.BetaTester = a.BetaTester;
            info.CanConnectIfExpired = a.CanConnectIfExpired;
            info.CanMakeChanges = true;

            StringBuilder text = new StringBuilder();
            foreach (FieldInfo field in typeof(UserInfo).GetFields())
            {
                object value = field.Name == "Konfiguration" ? a.Konfiguration : field.GetValue(info);
                text.Append(field.Name + "\t" + Convert.ToString(value, Client.culture) + "\n");
            }
            a.Devices.TryGetValue(deviceID, out DeviceState device);
            text.Append("ServerDate\t" + DateTime.Now.ToString(Client.culture) + "\n");
            text.Append("OtherClientOnline\t" + (a.ActiveDevice != "" && a.ActiveDevice != deviceID) + "\n");
            text.Append("PayUrl\t" + data.PayUrl + "\n");
            text.Append("DeviceToken\t" + (device?.Token ?? "") + "\n");
            text.Append("Land\t" + a.Land + "\n");
            text.Append("Plz\t" + a.Plz);
            return text.ToString();
        }

        /// <summary>
        /// The feed's listings that the filter takes, the compared car itself left out.
        /// </summary>
        private List<string> ComparableCars(FilterItem f, Car car)
        {
            List<string> result = new List<string>();
            foreach (string line in File.ReadAllLines(FeedFile))
            {
                Car c = ParseCar(line);
                if (c != null && c.databaseID != car.databaseID && Matcher.Matches(f, c))
                {
                    result.Add(line);
                }
            }
            return result;
        }

        private void WatchFeed()
        {
            while (running)
            {
                try
                {
                    lock (data)
                    {
                        ReadFeed();
                    }
                }
                catch (Exception ex)
                {
                    Log("Feed: " + ex.Message);
                }
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Matches each complete new line of the feed against every active filter of every
        /// account whose licence runs and whose store is not full.
        /// </summary>
        private void ReadFeed()
        {
            byte[] bytes;
            using (FileStream stream = new FileStream(FeedFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                if (stream.Length < data.FeedOffset)
                {
                    data.FeedOffset = 0;
                }
                stream.Position = data.FeedOffset;
                bytes = new byte[stream.Length - data.FeedOffset];
                stream.ReadExactly(bytes);
            }
            int end = Array.LastIndexOf(bytes, (byte)'\n');
            if (end < 0)
            {
                return;
            }
            data.FeedOffset += end + 1;
            foreach (string line in Encoding.UTF8.GetString(bytes, 0, end + 1).Split('\n'))
            {
                Car c = ParseCar(line.TrimEnd('\r'));
                if (c == null)
                {
                    continue;
                }
                foreach (Account a in data.Accounts)
                {
                    if (!a.LicenceRuns || a.FoundCars.Count >= a.MaxCars || a.FoundCars.Concat(a.ParkedCars).Any(x => CarID(x) == c.databaseID))
                    {
                        continue;
                    }
                    foreach (string filterLine in a.Filters)
                    {
                        FilterItem f = FilterItem.fromString(filterLine);
                        if (f.Aktiv && f.MobileDeviceSearchActive && Matcher.Matches(f, c))
                        {
                            a.FoundCars.Add(WithFilterID(line.TrimEnd('\r'), f.ID));
                            foreach (DeviceState device in a.Devices.Values)
                            {
                                device.NewCars.Add(c.databaseID);
                            }
                            Log("Found " + c.databaseID + " for " + a.Username + " (filter " + f.ID + ")");
                            break;
                        }
                    }
                }
            }
            Save();
        }

        private Car ParseCar(string line)
        {
            if (line.Trim().Length == 0)
            {
                return null;
            }
            try
            {
                return Car.fromString(line);
            }
            catch (Exception ex)
            {
                Log("Listing not read (" + ex.Message + "): " + line);
                return null;
            }
        }

        /// <summary>
        /// Field 80 of a Car line names the filter that found it; field 79 (Base64 description)
        /// is added first when the line lacks it.
        /// </summary>
        private static string WithFilterID(string line, long filterID)
        {
            List<string> fields = line.Substring(2, line.Length - 4).Split("|:|").ToList();
            if (fields.Count < 80)
            {
                fields.Add(Convert.ToBase64String(Encoding.UTF8.GetBytes(fields[4])));
            }
            if (fields.Count < 81)
            {
                fields.Add("");
            }
            fields[80] = filterID.ToString();
            return line.Substring(0, 2) + string.Join("|:|", fields) + line.Substring(line.Length - 2);
        }

        private static long CarID(string line)
        {
            return long.Parse(line.Substring(2, line.Length - 4).Split("|:|")[73]);
        }

        private static string FromBase64(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }

        private void Save()
        {
            File.WriteAllText(DataFile, JsonSerializer.Serialize(data, jsonOptions));
        }
    }
}
