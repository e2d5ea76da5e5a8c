using System.Diagnostics;
using System.Text.Json;
using ElnoDor.Server;
using SolroNex.Shared;

namespace ElnoDor.Tests;

/// <summary>
/// One replacement server for the Client and Server tests, its data file seeded with paid
/// accounts (each test uses its own account); feed lines in the Car line layout.
/// </summary>
public static class TestServer
{
    public const string Password = "geheim";
    private static readonly Lazy<SearchServer> server = new Lazy<SearchServer>(Start);
    private static long nextCarID = 1000;

    public static SearchServer Instance => server.Value;

    private static SearchServer Start()
    {
        string folder = Path.Combine(Path.GetTempPath(), "elnodor-server-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        var expired = Account("expired@test.de", DateTime.Now.AddDays(-1));
        expired["Filters"] = new[] { Filter(1, new FilterItem()) };
        var full = Account("full@test.de");
        full["MaxCars"] = 1;
        full["FoundCars"] = new[] { CarLine("Opel", "Astra", 9000) };
        var lists = Account("lists@test.de");
        lists["FoundCars"] = new[] { CarLine("Opel", "Corsa", 5000), CarLine("Opel", "Corsa", 6000), CarLine("Opel", "Corsa", 7000) };
        var analyse = Account("analyse@test.de");
        analyse["BetaTester"] = true;
        var data = new { Accounts = new[] { Account("filter@test.de"), Account("search@test.de"), Account("devices@test.de"), Account("reload@test.de"), expired, full, lists, analyse } };
        File.WriteAllText(Path.Combine(folder, "server.json"), JsonSerializer.Serialize(data));
        SearchServer s = new SearchServer(SearchServer.FreePort(), folder);
        s.Start();
        return s;
    }

    private static Dictionary<string, object> Account(string user, DateTime? payTo = null)
    {
        return new Dictionary<string, object>
        {
            ["Username"] = user, ["Password"] = Password, ["Land"] = "Deutschland", ["Plz"] = "10115",
            ["PayTo"] = payTo ?? DateTime.Now.AddYears(1)
        };
    }

    public static string Filter(long id, FilterItem f)
    {
        f.ID = id;
        return f.ToSaveString();
    }

    /// <summary>
    /// A listing line as Car.fromString reads it: 79 fields between "[[" and "]]".
    /// </summary>
    public static string CarLine(string hersteller, string modell, int preis, int km = 50000, string ez = "03/2015", string plz = "20095", string text = "", long id = 0)
    {
        string[] f = Enumerable.Repeat("", 79).ToArray();
        f[2] = modell; f[4] = text; f[6] = "https://listing.example/" + id; f[7] = "mobile.de";
        f[8] = preis.ToString(); f[9] = ez; f[12] = km.ToString(); f[13] = "85"; f[15] = "Schwarz";
        f[24] = hersteller; f[25] = "Limousine"; f[31] = DateTime.Now.ToString(Client.culture);
        f[32] = "D"; f[33] = plz; f[34] = "Hamburg"; f[37] = "0:49:40:123456";
        foreach (int i in new[] { 40, 46, 47, 48, 49, 52, 53, 55, 56, 61, 70, 74 })
        {
            f[i] = "0";
        }
        f[54] = "5"; f[62] = "6"; f[71] = "2";
        f[73] = (id != 0 ? id : Interlocked.Increment(ref nextCarID)).ToString();
        return "[[" + string.Join("|:|", f) + "]]";
    }

    public static void AppendToFeed(params string[] lines)
    {
        File.AppendAllLines(Instance.FeedFile, lines);
    }

    public static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            if (watch.ElapsedMilliseconds > milliseconds)
            {
                return false;
            }
            Thread.Sleep(50);
        }
        return true;
    }

    /// <summary>
    /// A Client pointed at the test server; logs in and returns the login's event args (null
    /// on success).
    /// </summary>
    public static LoginEventArgs Login(Client client, string user, string password = Password)
    {
        client.AutoSetHost = false;
        client.CurrentHost = "127.0.0.1:" + Instance.Port;
        TaskCompletionSource<LoginEventArgs> done = new TaskCompletionSource<LoginEventArgs>();
        client.LoggedInSuccessfully += (s, e) => done.TrySetResult(null);
        client.LoggedInError += (s, e) => done.TrySetResult((LoginEventArgs)e);
        client.Login(user, password);
        Assert.True(done.Task.Wait(20000), "no login answer");
        return done.Task.Result;
    }

    public static Client LoggedIn(string user)
    {
        Client client = new Client();
        Assert.Null(Login(client, user));
        return client;
    }
}

public class ClientTests
{
    [Fact]
    public async Task RegisterThenLogin_GivesAnUnpaidAccountThatMayConnect()
    {
        Client client = new Client();
        client.AutoSetHost = false;
        client.CurrentHost = "127.0.0.1:" + TestServer.Instance.Port;
        UserData loaded = null;
        client.UserdataLoaded += (s, e) => loaded = (UserData)s;

        Assert.Equal(EnumRegResult.OK, await client.RegisterAsync("neu@test.de", "passwort", "Max", "Muster", "Weg 1", "20095", "Hamburg", "Deutschland", "040123"));
        Assert.Equal(EnumRegResult.AlreadyExist, await new Client { AutoSetHost = false, CurrentHost = client.CurrentHost }.RegisterAsync("neu@test.de", "passwort", "", "", "", "", "", "Deutschland", ""));

        Assert.Null(TestServer.Login(client, "neu@test.de", "passwort"));
        Assert.True(client.loaded);
        Assert.True(client.Info.Expired);
        Assert.False(client.Info.SearchRunning);
        Assert.Equal("20095", loaded.Plz);
        Assert.Equal("D", client.userData.LandAbkürzung);
    }

    [Fact]
    public void WrongPassword_ReportsUnknownCredentials()
    {
        LoginEventArgs error = TestServer.Login(new Client(), "filter@test.de", "falsch");
        Assert.NotNull(error);
        Assert.True(error.ZugangsdatenUnbekannt);
    }

    [Fact]
    public async Task AddUpdateDeleteFilter_ReachTheServer()
    {
        Client client = TestServer.LoggedIn("filter@test.de");
        FilterItem filter = new FilterItem { hersteller = "BMW" };
        bool added = false;
        client.FilterAdded += (s, e) => added = true;

        await client.AddFilterAsync(filter);
        Assert.True(added);
        Assert.True(filter.ID > 0);
        filter.hersteller = "Audi";
        await client.UpdateFilterAsync(filter);
        Assert.Equal("Audi", Assert.Single(TestServer.LoggedIn("filter@test.de").SearchFilters).hersteller);

        await client.DeleteFilterAsync(filter);
        Assert.Empty(client.SearchFilters);
        Assert.Empty(TestServer.LoggedIn("filter@test.de").SearchFilters);
    }

    [Fact]
    public async Task MatchingListing_ReachesFoundCarsWithDistance_OthersNever()
    {
        Client client = TestServer.LoggedIn("search@test.de");
        FilterItem filter = new FilterItem { hersteller = "Skoda", preisBis = 20000, erstzulassungVonJahr = 2014 };
        filter.Blockieren.Add("Unfall");
        await client.AddFilterAsync(filter);
        List<Car> received = new List<Car>();
        client.NewCarsReceived += (s, e) => received.AddRange(((NewCarsReceivedEventArgs)e).carList);
        client.StartReceiveCars();

        TestServer.AppendToFeed(
            TestServer.CarLine("Skoda", "Fabia", 25000, id: 501),
            TestServer.CarLine("Skoda", "Fabia", 15000, ez: "01/2010", id: 502),
            TestServer.CarLine("Skoda", "Fabia", 15000, text: "Unfallwagen", id: 503),
            TestServer.CarLine("Seat", "Ibiza", 15000, id: 504),
            TestServer.CarLine("Skoda", "Octavia", 15000, plz: "20095", id: 505));

        Assert.True(TestServer.WaitFor(() => client.FoundCars.Any(c => c.databaseID == 505)));
        Car car = client.FoundCars.Single(c => c.databaseID == 505);
        Assert.InRange(car.EntfernungZumVerkaufer, 200, 300);
        Assert.Equal(filter.ID, car.FilterID);
        Assert.Single(received);
        Thread.Sleep(1500);
        Assert.Single(client.FoundCars);
        client.Dispose();
    }

    [Fact]
    public async Task ParkDeleteAndClear_ChangeBothListsOnTheServer()
    {
        Client client = TestServer.LoggedIn("lists@test.de");
        Assert.Equal(3, client.FoundCars.Count);
        Car parked = client.FoundCars[0];

        await client.ParkCarAsync(parked);
        Assert.Same(parked, Assert.Single(client.ParkingCars));
        client.DeleteCar(client.FoundCars[0]);
        Assert.Single(client.FoundCars);
        Assert.True(TestServer.WaitFor(() => TestServer.LoggedIn("lists@test.de").FoundCars.Count == 1));
        Assert.Single(TestServer.LoggedIn("lists@test.de").ParkingCars);

        await client.ClearFoundCarsAsync();
        await client.ClearParkedCarsAsync();
        Client again = TestServer.LoggedIn("lists@test.de");
        Assert.Empty(again.FoundCars);
        Assert.Empty(again.ParkingCars);
    }

    [Fact]
    public void ExpiredLicenceOrFullStore_StopsTheSearch()
    {
        Client expired = TestServer.LoggedIn("expired@test.de");
        Client full = TestServer.LoggedIn("full@test.de");
        bool expiredStopped = false, fullStopped = false;
        expired.SearchStopped += (s, e) => expiredStopped = true;
        full.SearchStopped += (s, e) => fullStopped = true;
        expired.StartReceiveCars();
        full.StartReceiveCars();

        TestServer.AppendToFeed(TestServer.CarLine("Opel", "Astra", 9000));
        Assert.True(TestServer.WaitFor(() => expiredStopped && fullStopped));
        Assert.True(full.CarsCountLimitReached);
        Thread.Sleep(1500);
        Assert.Empty(expired.FoundCars);
        Assert.Single(full.FoundCars);
        expired.Dispose();
        full.Dispose();
    }

    [Fact]
    public void SecondDeviceLogin_MakesTheFirstSeeOtherClientOnline()
    {
        Client first = TestServer.LoggedIn("devices@test.de");
        first.StartReceiveCars();
        Assert.True(TestServer.WaitFor(() => first.ThreadReadCarsDate != default));
        Assert.False(first.OtherClientOnline);

        Client second = TestServer.LoggedIn("devices@test.de");
        Assert.True(TestServer.WaitFor(() => first.OtherClientOnline));
        Assert.False(second.OtherClientOnline);
        first.Dispose();
    }

    [Fact]
    public async Task ChangeFromAnotherDevice_ReloadsTheList()
    {
        Client other = TestServer.LoggedIn("reload@test.de");
        Client client = TestServer.LoggedIn("reload@test.de");
        bool reloaded = false;
        client.FilterReloaded += (s, e) => reloaded = true;
        client.StartReceiveCars();

        await other.AddFilterAsync(new FilterItem { hersteller = "Fiat" });
        Assert.True(TestServer.WaitFor(() => reloaded));
        Assert.Equal("Fiat", Assert.Single(client.SearchFilters).hersteller);
        client.Dispose();
    }

    [Fact]
    public void PaymentCheck_IsRefused()
    {
        Client client = TestServer.LoggedIn("expired@test.de");
        List<string> log = new List<string>();
        client.AddLog += (s, e) => log.Add(((Client.AddLogEventArgs)e).Log);

        client.CheckPaymentToken(Convert.ToBase64String("{}\tsig"u8.ToArray()), "Android");
        Assert.True(TestServer.WaitFor(() => log.Contains("Zahlung abgelehnt")));
        Assert.True(client.Info.Expired);
    }
}
