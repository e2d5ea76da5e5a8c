using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using ElnoDor.Server;
using SolroNex.Shared;

namespace ElnoDor.Tests;

/// <summary>
/// One replacement server for the Client tests, seeded with an account for each; its account
/// helper, feed lines in the Car line layout, free port and Base64 serve the other tests too.
/// </summary>
public static class TestServer
{
    public const string Password = "geheim";
    /// <summary>
    /// Lazy starts the server once on first use, and every test in the run shares it; the default
    /// Lazy mode also covers tests running in parallel.
    /// </summary>
    private static readonly Lazy<SearchServer> server = new Lazy<SearchServer>(Start);
    private static long nextCarID = 1000;

    public static SearchServer Instance => server.Value;

    private static SearchServer Start()
    {
        // A fresh Guid folder per run, so server.json and the feed never carry over from an
        // earlier run.
        string folder = Path.Combine(Path.GetTempPath(), "elnodor-server-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        // PayTo lies a day back, and the account holds one stored filter.
        var expired = Account("expired@test.de", DateTime.Now.AddDays(-1));
        expired["Filters"] = new[] { Filter(1, new FilterItem()) };
        var full = Account("full@test.de", DateTime.Now.AddYears(1));
        // MaxCars 1 with one car already found, so the store starts full.
        full["MaxCars"] = 1;
        full["FoundCars"] = new[] { CarLine("Opel", "Astra", 9000) };
        var data = new { Accounts = new[] { Account("reload@test.de", DateTime.Now.AddYears(1)), expired, full } };
        File.WriteAllText(Path.Combine(folder, "server.json"), JsonSerializer.Serialize(data));
        SearchServer s = new SearchServer(FreePort(), folder);
        s.Start();
        return s;
    }

    /// <summary>A seeded account; its licence runs until payTo.</summary>
    public static Dictionary<string, object> Account(string user, DateTime payTo) => new Dictionary<string, object>
    {
        ["Username"] = user, ["Password"] = Password, ["Land"] = "Deutschland", ["Plz"] = "10115", ["PayTo"] = payTo
    };

    public static int FreePort()
    {
        // Port 0 lets the OS pick an unused port; it is released again so the server can bind it.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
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
        // Fields not set below stay empty strings.
        string[] f = Enumerable.Repeat("", 79).ToArray();
        f[2] = modell; f[4] = text; f[6] = "https://listing.example/" + id; f[7] = "mobile.de";
        f[8] = preis.ToString(); f[9] = ez; f[12] = km.ToString(); f[13] = "85"; f[15] = "Schwarz";
        // Written in Client.culture, the same culture the client uses.
        f[24] = hersteller; f[25] = "Limousine"; f[31] = DateTime.Now.ToString(Client.culture);
        f[32] = "D"; f[33] = plz; f[34] = "Hamburg"; f[37] = "0:49:40:123456";
        foreach (int i in new[] { 40, 46, 47, 48, 49, 52, 53, 55, 56, 61, 70, 74 })
        {
            f[i] = "0";
        }
        f[54] = "5"; f[62] = "6"; f[71] = "2";
        // An id of 0 takes the next counter value (1001, 1002, …), so no two generated lines share
        // a databaseID.
        f[73] = (id != 0 ? id : Interlocked.Increment(ref nextCarID)).ToString();
        return "[[" + string.Join("|:|", f) + "]]";
    }

    public static string Base64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

    public static void AppendToFeed(params string[] lines)
    {
        File.AppendAllLines(Instance.FeedFile, lines);
    }

    /// <summary>
    /// Polls every 50 ms. Returns false once the time is up, and checks the condition at least
    /// once.
    /// </summary>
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

    /// <summary>A Client pointed at the test server, logged in as the user.</summary>
    public static Client LoggedIn(string user)
    {
        // AutoSetHost is off and CurrentHost points at the shared server's loopback port.
        Client client = new Client { AutoSetHost = false, CurrentHost = "127.0.0.1:" + Instance.Port };
        TaskCompletionSource<LoginEventArgs> done = new TaskCompletionSource<LoginEventArgs>();
        // Success completes with null and failure with the event args, so Assert.Null below means
        // logged in. TrySetResult lets a later event pass without throwing.
        client.LoggedInSuccessfully += (s, e) => done.TrySetResult(null);
        client.LoggedInError += (s, e) => done.TrySetResult((LoginEventArgs)e);
        client.Login(user, Password);
        Assert.True(done.Task.Wait(20000), "no login answer");
        Assert.Null(done.Task.Result);
        return client;
    }
}

public class ClientTests
{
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

        // One feed line reaches both clients; each must stop instead of collecting it.
        TestServer.AppendToFeed(TestServer.CarLine("Opel", "Astra", 9000));
        Assert.True(TestServer.WaitFor(() => expiredStopped && fullStopped));
        Assert.True(full.CarsCountLimitReached);
        // Gives a late delivery time to show up before the car counts are checked.
        Thread.Sleep(1500);
        Assert.Empty(expired.FoundCars);
        // Only the seeded car; the feed car was not added.
        Assert.Single(full.FoundCars);
        expired.Dispose();
        full.Dispose();
    }

    [Fact]
    public async Task ChangeFromAnotherDevice_ReloadsTheList()
    {
        // A second session of the same user; its change must reach the first client.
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
}
