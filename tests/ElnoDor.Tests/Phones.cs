using System.Diagnostics;
using System.Text;
using System.Text.Json;
using ElnoDor.Host;
using ElnoDor.Server;

namespace ElnoDor.Tests;

[CollectionDefinition("App", DisableParallelization = true)]
public class AppCollection { }

/// <summary>
/// The app tests' own replacement server, its data file seeded with one paid account a test and an
/// expired one; each test starts the app through the host, as a user of the console would.
/// </summary>
public static class Phones
{
    private static readonly Lazy<SearchServer> server = new Lazy<SearchServer>(() =>
    {
        string folder = Folder();
        var paid = new[] { "login", "results", "parking", "settings", "dealer", "filter", "sleep", "push", "distance", "other", "multiselect" }
            .Select(u => TestServer.Account(u + "@test.de", DateTime.Now.AddYears(1)));
        var details = TestServer.Account("details@test.de", DateTime.Now.AddYears(1));
        details["BetaTester"] = true;
        details["Filters"] = new[] { TestServer.Filter(1, new SolroNex.Shared.FilterItem { Status = SolroNex.Shared.StatusItem.Inaktiv }) };
        details["FoundCars"] = new[] { TestServer.CarLine("Mercedes", "C 200", 21000, plz: "10115").Replace("]]", "|:||:|1]]"), TestServer.CarLine("Opel", "Corsa", 4000) };
        details["ParkedCars"] = new[] { TestServer.CarLine("BMW", "320", 12000), TestServer.CarLine("Audi", "A3", 9000) };
        var analyse = TestServer.Account("analyse@test.de", DateTime.Now.AddYears(1));
        analyse["BetaTester"] = true;
        analyse["Filters"] = details["Filters"];
        analyse["FoundCars"] = details["FoundCars"];
        var sort = TestServer.Account("sort@test.de", DateTime.Now.AddYears(1));
        sort["Filters"] = details["Filters"];
        sort["FoundCars"] = new[] { TestServer.CarLine("Kia", "Rio", 9000), TestServer.CarLine("Fiat", "Panda", 3000) };
        var expired = TestServer.Account("expired@test.de", DateTime.Now.AddDays(-5));
        expired["FoundCars"] = new[] { TestServer.CarLine("Ford", "Focus", 7000) };
        expired["Filters"] = new[] { TestServer.Filter(1, new SolroNex.Shared.FilterItem()) };
        File.WriteAllText(Path.Combine(folder, "server.json"), JsonSerializer.Serialize(new { Accounts = paid.Append(expired).Append(details).Append(analyse).Append(sort) }));
        SearchServer s = new SearchServer(TestServer.FreePort(), folder);
        s.Start();
        return s;
    });

    public static SearchServer Server => server.Value;

    public static string Folder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "elnodor-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>Starts the app against the app tests' server, its data in the folder (a new one if null).</summary>
    public static Phone Start(string folder = null, string language = "de") =>
        Phone.Start("127.0.0.1:" + Server.Port, folder ?? Folder(), language);

    /// <summary>Starts the app and logs in on the login page; waits for the page it opens.</summary>
    public static Phone LoggedIn(string user, string opens = "Suchfilter (", string folder = null)
    {
        Phone phone = Start(folder);
        Do(phone, "wait Benutzername", "type UsernameEntry " + user, "type PasswordEntry " + TestServer.Password, "tap ButtonLogin");
        See(phone, opens);
        return phone;
    }

    /// <summary>Types the commands into the console, each one answered without complaint.</summary>
    public static void Do(Phone phone, params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.Null(phone.Command(command));
            phone.Host.Settle();
        }
    }

    public static void See(Phone phone, string text) =>
        Assert.True(phone.Screen.WaitFor(text), "not on the screen: " + text + "\n" + phone.Screen.Render());

    /// <summary>Starts the built host as its own process against the server's port, its data in the
    /// folder, and types the commands into its console; what it prints goes to the screen.</summary>
    public static Process Run(int port, string folder, StringBuilder screen, params string[] commands)
    {
        Process app = Process.Start(new ProcessStartInfo("dotnet", $"ElnoDor.Host.dll 127.0.0.1:{port} {folder}")
            { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true });
        app.OutputDataReceived += (s, e) => { lock (screen) screen.AppendLine(e.Data); };
        app.BeginOutputReadLine();
        foreach (string command in commands) app.StandardInput.WriteLine(command);
        return app;
    }

    /// <summary>Waits for the process to end by itself (its input stays open); its exit code.</summary>
    public static int Ended(Process app)
    {
        Assert.True(app.WaitForExit(60_000), "the app did not end");
        app.WaitForExit();
        return app.ExitCode;
    }
}
