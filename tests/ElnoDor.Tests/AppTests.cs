using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ElnoDor.Host;
using ElnoDor.Server;

namespace ElnoDor.Tests;

/// <summary>The app's tests (start, login, filters, results, parking lot, licence, ...), each
/// typed into the host's console as a user would.</summary>
[Collection("App")]
public class AppTests
{
    [Fact]
    public void Start_StoredLoginGoesStraightIn_ElseTheLoginPage()
    {
        string folder = Phones.Folder();
        // Quit ends the app, so its stored state is on disk before preferences.json is read.
        Phones.LoggedIn("login@test.de", folder: folder).Quit();
        // The password is kept in secure storage, not in the plain preferences.
        Assert.DoesNotContain(TestServer.Password, File.ReadAllText(Path.Combine(folder, "preferences.json")));

        using Phone again = Phones.Start(folder);
        Phones.See(again, "(SuchfilterPage)");
        Assert.DoesNotContain("Benutzername", again.Screen.Render());
    }

    [Fact]
    public void Login_EmptyFieldAndWrongPasswordShowTheirAlerts_ThenTheAccountPagesOpen()
    {
        using Phone phone = Phones.Start();
        Phones.Do(phone, "wait Benutzername", "tap ButtonLogin");
        Phones.See(phone, "dialog: Login | Bitte Zugangsdaten eingeben!");
        Phones.Do(phone, "answer OK", "type UsernameEntry login@test.de", "type PasswordEntry falsch", "tap ButtonLogin");
        Phones.See(phone, "dialog: Login | Zugangsdaten unbekannt");
        Phones.Do(phone, "answer OK", "type PasswordEntry " + TestServer.Password, "tap ButtonLogin");
        Phones.See(phone, "Suchfilter (0)");
        // LoginPage's UserLoggedIn reached AppShell, which shows the account's pages
        Assert.Contains("go ErgebnissePage", phone.Command("flyout"));
    }

    [Fact]
    public void SmartLogin_ScannedLoginCodeLogsIn()
    {
        using Phone phone = Phones.Start();
        // The login code is Base64 of "LoginData<TAB>user<TAB>password", the same form the scanner
        // expects for every code type.
        Phones.Do(phone, "wait Benutzername", "tap Smart-Login", "scan " + TestServer.Base64("LoginData\tlogin@test.de\t" + TestServer.Password));
        Phones.See(phone, "Suchfilter (");
    }

    [Fact]
    public void NewListingAppearsOnTheResults_TitleCountRises_PhoneVibratesAndSounds()
    {
        using Phone phone = Phones.LoggedIn("results@test.de");
        Phones.Do(phone, "tap fc_add", "type EntryFiltername Golf", "type EntryPriceTo 20000", "tap Speichern", "wait Suchfilter (1)", "go ErgebnissePage");
        Phones.See(phone, "Ergebnisse (0)");

        // With the price limit of 20000 set above, only the 15000 car matches, so the count rises
        // to 1 and not to 2.
        File.AppendAllLines(Phones.Server.FeedFile, new[] { TestServer.CarLine("VW", "Golf", 15000), TestServer.CarLine("VW", "Golf", 25000) });
        Phones.See(phone, "Ergebnisse (1)");
        Phones.See(phone, "#1: VW Golf | 15.000 €");
        Phones.See(phone, "vibrate");
        Phones.See(phone, "sound");
    }

    [Fact]
    public void Results_ParkMovesTheListingToTheParkingLot_WhereItsSellerIsCalled()
    {
        using Phone phone = Phones.LoggedIn("parking@test.de");
        Phones.Do(phone, "tap fc_add", "type EntryFiltername Polo", "tap Speichern", "wait Suchfilter (1)", "go ErgebnissePage");
        File.AppendAllLines(Phones.Server.FeedFile, new[] { TestServer.CarLine("VW", "Polo", 6000) });
        Phones.See(phone, "#1: VW Polo");

        Phones.Do(phone, "tap 1 ButtonPark");
        // Parking takes the listing out of the results list.
        Phones.See(phone, "list: 0 rows");
        Phones.Do(phone, "go ParkplatzPage");
        Phones.See(phone, "Parkplatz (1)");
        Phones.See(phone, "#1: VW Polo");
        Phones.Do(phone, "tap 1 ButtonCall");
        Phones.See(phone, "dial: 4940123456");
    }

    [Fact]
    public void Results_SortThenDeleteAll()
    {
        using Phone phone = Phones.LoggedIn("sort@test.de", opens: "#1: Kia Rio");
        Phones.Do(phone, "tap fc_sort", "answer Preis aufsteigend");
        Phones.See(phone, "#1: Fiat Panda");
        Phones.Do(phone, "tap fc_delete");
        Phones.See(phone, "Möchten Sie alles löschen?");
        Phones.Do(phone, "answer Ja");
        Phones.See(phone, "Ergebnisse (0)");
        // WaitFor polls because the deletion reaches the server's data file only after the screen
        // has already changed.
        Assert.True(TestServer.WaitFor(() => !File.ReadAllText(Phones.Server.DataFile).Contains("Panda")));
    }

    [Fact]
    public void OpenListing_ExpiredAccountIsSentToTheLicencePage()
    {
        using Phone phone = Phones.LoggedIn("expired@test.de", opens: "#1: Ford Focus");
        Phones.See(phone, "dialog: Die Suche wurde angehalten! | Bitte verlängern Sie Ihre Lizenz.");
        Phones.Do(phone, "answer OK", "tap 1 ButtonSource");
        Phones.See(phone, "(LizenzPage)");
        // The licence page opens instead of the listing's source, and no browser request may be
        // made.
        Assert.DoesNotContain(phone.Host.Requests, r => r.StartsWith("browser"));
    }

    [Fact]
    public void Settings_SwitchesPersistOverARestart()
    {
        string folder = Phones.Folder();
        // Disposing the phone ends the app, so the switches below must survive a real restart.
        using (Phone phone = Phones.LoggedIn("settings@test.de", folder: folder))
        {
            Phones.Do(phone, "go SettingsPage", "toggle SwitchVibration off", "toggle SwitchNettoPreisAnzeigen on", "toggle SwitchNeueFahrzeugeOben on");
        }
        using Phone again = Phones.Start(folder);
        Phones.See(again, "(SuchfilterPage)");
        Phones.Do(again, "go SettingsPage");
        Phones.See(again, "[SwitchVibration] switch: off");
        Phones.See(again, "[SwitchNettoPreisAnzeigen] switch: on");
        Phones.See(again, "[SwitchNeueFahrzeugeOben] switch: on");
    }

    [Fact]
    public void ScannedCallServerInfo_ConnectsToTheDealerPc_WhichDials_AndIsRestoredAtStart()
    {
        using TcpListener pc = new TcpListener(IPAddress.Loopback, 0);
        pc.Start();
        int port = ((IPEndPoint)pc.LocalEndpoint).Port;
        string folder = Phones.Folder();
        using (Phone phone = Phones.LoggedIn("dealer@test.de", folder: folder))
        {
            // A dealer PC code is Base64 of "CallServerInfo<TAB>host:port".
            Phones.Do(phone, "go TelefoniePage", "tap Verbinden", "scan " + TestServer.Base64("CallServerInfo\t127.0.0.1:" + port));
            using TcpClient app = pc.AcceptTcpClient();
            StreamWriter w = new StreamWriter(app.GetStream(), Encoding.ASCII) { AutoFlush = true };
            StreamReader r = new StreamReader(app.GetStream(), Encoding.ASCII);
            // The test plays the dealer PC on a line-based ASCII stream: it sends CMDS and PING
            // and expects the app to answer PONG before the status label reads as connected.
            w.WriteLine("CMDS");
            w.WriteLine("PING");
            Assert.Equal("PONG", r.ReadLine());
            Phones.See(phone, "[LabelStatus] label: Status: Verbunden");
            Phones.See(phone, "[LabelIp] label: IP: 127.0.0.1:" + port);
            w.WriteLine("callto:0301234567");
            Phones.See(phone, "dial: 0301234567");
        }
        using Phone again = Phones.Start(folder);
        // Poll on a listening socket reports SelectRead once a connection is waiting, so this
        // proves the restarted app dials the saved PC on its own within 10 s (10_000_000
        // microseconds).
        Assert.True(pc.Server.Poll(10_000_000, SelectMode.SelectRead), "the saved dealer PC is not dialled again at start");
        // The dealer PC drops the line, and another PC is coupled before the app dials it again:
        // the first PC is not dialled again.
        using TcpListener pc2 = new TcpListener(IPAddress.Loopback, 0);
        pc2.Start();
        Phones.Do(again, "wait (SuchfilterPage)", "go TelefoniePage", "tap Verbinden");
        // This accepts and drops the connection the restart opened, which looks like the PC
        // dropping the line before the new code is scanned.
        pc.AcceptTcpClient().Dispose();
        Phones.Do(again, "scan " + TestServer.Base64("CallServerInfo\t127.0.0.1:" + ((IPEndPoint)pc2.LocalEndpoint).Port));
        pc2.AcceptTcpClient().Dispose();
        // After pc2 is coupled, no new connection may reach the first PC within 3 s, so the app
        // must have replaced the saved address rather than kept both.
        Assert.False(pc.Server.Poll(3_000_000, SelectMode.SelectRead), "the replaced dealer PC is dialled again");
    }

    [Fact]
    public void Register_ChecksItsFields_ThenTheNewAccountLogsIn()
    {
        using Phone phone = Phones.Start();
        Phones.Do(phone, "wait Benutzername", "tap Registrieren", "wait Passwort wiederholen",
            "type VornameEntry Erika", "type NameEntry Muster", "type StrasseEntry Hauptstr. 1", "type EntryPlz 10115",
            "type EntryOrt Berlin", "pick PikerLand Deutschland", "type EmailEntry neu@test.info", "type PhoneEntry 0301234",
            "type PasswordEntry kurz", "type PasswordEntryRepeat kurz", "type NameEntry", "tap Registrieren");
        Phones.See(phone, "Bitte Vorname / Name eingeben!");
        Phones.Do(phone, "answer OK", "type NameEntry Muster", "tap Registrieren");
        Phones.See(phone, "Passwort muss mindestens 6 zeichen haben");
        Phones.Do(phone, "answer OK", "type PasswordEntry geheim1", "type PasswordEntryRepeat geheim1", "tap Registrieren");
        Phones.See(phone, "Sie haben sich erfolgreich registriert!");
        Phones.Do(phone, "answer OK");
        Phones.See(phone, "(SuchfilterPage)");
    }

    [Fact]
    public void Filters_AddCopySwitchOffAndDelete()
    {
        using Phone phone = Phones.LoggedIn("filter@test.de");
        Phones.Do(phone, "tap fc_add", "type EntryFiltername Kombi", "tap Speichern");
        Phones.See(phone, "Suchfilter (1)");
        Phones.Do(phone, "tap 1 ButtonCopy", "type EntryFiltername Kombi 2", "tap Speichern");
        Phones.See(phone, "Suchfilter (2)");
        Phones.See(phone, "Kombi 2");
        Phones.Do(phone, "tap 1 SwitchAktiv");
        Phones.Do(phone, "tap 2 ButtonDelete");
        Phones.See(phone, "Auswahl löschen?");
        Phones.Do(phone, "answer Ja");
        Phones.See(phone, "Suchfilter (1)");
        // The filter left over is the first one, which was switched off earlier.
        Phones.See(phone, "[SwitchAktiv]: off");
    }

    [Fact]
    public void SleepAndResume_ListingsFoundMeanwhileShowAfterwards()
    {
        using Phone phone = Phones.LoggedIn("sleep@test.de");
        Phones.Do(phone, "tap fc_add", "type EntryFiltername Astra", "tap Speichern", "wait Suchfilter (1)", "go ErgebnissePage", "pause");
        Assert.Contains("channel: default FCM Notifications", phone.Host.Requests);
        File.AppendAllLines(Phones.Server.FeedFile, new[] { TestServer.CarLine("Opel", "Astra", 8000) });
        // The new listing is given 1.5 s to be found while the app is paused. The next assert
        // proves that the screen is not refreshed until resume.
        Thread.Sleep(1500);
        Assert.DoesNotContain("Opel Astra", phone.Screen.Render());
        Phones.Do(phone, "resume");
        Phones.See(phone, "#1: Opel Astra");
    }

    [Fact]
    public void PushTokenReachesTheServer_AndAMessageIsNotified()
    {
        using Phone phone = Phones.LoggedIn("push@test.de");
        Phones.Do(phone, "push token tok-4711", "push Neue Fahrzeuge gefunden");
        Phones.See(phone, "notify: 100 FenvoNix Autosuchprogramm | Neue Fahrzeuge gefunden");
        Assert.True(TestServer.WaitFor(() => File.ReadAllText(Phones.Server.DataFile).Contains("tok-4711")));
    }

    [Fact]
    public void LicencePage_ShowsTheState_AndBuyingOpensThePaymentPage()
    {
        using Phone phone = Phones.LoggedIn("expired@test.de", opens: "#1: Ford Focus");
        Phones.Do(phone, "go LizenzPage");
        Phones.See(phone, "[LabelLoggedAs] label: expired@test.de");
        Phones.See(phone, "[LabelBezahltBis] label: Abgelaufen!");
        Phones.Do(phone, "tap ButtonKaufen");
        Phones.See(phone, "browser: https://server.example/bezahlen?mid=" + TestServer.Base64("expired@test.de\t" + TestServer.Password));
    }

    [Fact]
    public void TextsInTheDevicesLanguage()
    {
        using Phone phone = Phones.Start(language: "en");
        Phones.Do(phone, "wait Username", "tap ButtonLogin");
        Phones.See(phone, "dialog: Login | Please enter your login details!");
        Phones.Do(phone, "answer OK", "type UsernameEntry login@test.de", "type PasswordEntry " + TestServer.Password, "tap ButtonLogin", "wait (SuchfilterPage)", "tap fc_add");
        Phones.See(phone, "toolbar: Save");
        Phones.See(phone, "label: Maker");
        Phones.Do(phone, "pick PikerFahrzeug Motorcycles");
        // After Motorcycles is picked, the maker picker is expected to be empty with 5 items.
        Phones.See(phone, "[PikerHersteller] picker:  (; 5 items)");
    }

    [Fact]
    public void EditFilter_MultiSelectListsFillTheFilter()
    {
        using Phone phone = Phones.LoggedIn("multiselect@test.de");
        Phones.Do(phone, "tap fc_add", "type EntryFiltername BMW Kombi", "tap CategoryLabel", "wait Limousine",
            "tap 4 Limousine", "tap 3 Kombi", "tap ButtonOk", "pick PikerHersteller BMW", "tap ModellLabel", "wait X3", "tap 2 3er", "tap 4 X3", "tap ButtonOk");
        Phones.See(phone, "[CategoryLabel] label: Kombi, Limousine");
        Phones.See(phone, "[ModellLabel] label: 3er, X3");
        // Opened again, the entry shows every saved model; one typed in other letters is not
        // kept a second time.
        Phones.Do(phone, "tap ModellLabel");
        // The entry ends with ", " so the next model can be typed straight after it.
        Phones.See(phone, "[EntryText] entry: 3er, X3, ");
        // The lower-case x3 is the same model as X3, and the label below must still list it only
        // once.
        Phones.Do(phone, "type EntryText 3er, x3", "tap ButtonOk");
        Phones.Do(phone, "tap Speichern");
        Phones.See(phone, "BMW Kombi");
        Phones.See(phone, "Kombi, Limousine, BMW | 3er, X3 |");
    }

    [Fact]
    public void VehicleDetails_AndItsComparableCars()
    {
        using Phone phone = Phones.LoggedIn("analyse@test.de", opens: "#1: Mercedes C 200");
        Phones.Do(phone, "select 1");
        Phones.See(phone, "[LabelModell] label: Mercedes C 200");
        Phones.See(phone, "[LabelPreis] label: 21.000 €");
        // The number is dialled with its spaces removed.
        Phones.Do(phone, "tap PhonesListview 1 49 40123456");
        Phones.See(phone, "dial: 4940123456");
        File.AppendAllLines(Phones.Server.FeedFile, new[] { TestServer.CarLine("Mercedes", "C 200", 19500) });
        Phones.Do(phone, "tap ButtonVergleichbareAbzeigen");
        Phones.See(phone, "(AnalysePage)");
        Phones.See(phone, "#1: Mercedes C 200 | 19.500 €");
        // Both the comparable car and the opened listing end up in the parking lot, which is why
        // it holds 2 below.
        Phones.Do(phone, "tap 1 ButtonPark", "back", "tap fc_parken");
        Phones.See(phone, "Ergebnisse (1)");
        Phones.Do(phone, "go ParkplatzPage");
        Phones.See(phone, "Parkplatz (2)");
        Phones.See(phone, "#1: Mercedes C 200 | 19.500 €");
    }

    [Fact]
    public void ParkingLot_ListsSortsAndDeletes()
    {
        using Phone phone = Phones.LoggedIn("details@test.de", opens: "#1: Mercedes C 200");
        Phones.Do(phone, "go ParkplatzPage");
        Phones.See(phone, "Parkplatz (2)");
        Phones.Do(phone, "tap fc_sort");
        Phones.See(phone, "dialog: ");
        Phones.Do(phone, "answer Preis aufsteigend");
        Phones.See(phone, "#1: Audi A3");
        Phones.Do(phone, "tap 1 ButtonDelete", "answer Ja");
        Phones.See(phone, "Parkplatz (1)");
        Assert.DoesNotContain("Audi A3", phone.Screen.Render());
        Phones.Do(phone, "tap FahrzeugListview 1");
        Phones.See(phone, "fc_parken (disabled)");
        // Tapping a disabled control returns this text and does not act.
        Assert.Equal("fc_parken is disabled", phone.Command("tap fc_parken"));
    }

    [Fact]
    public void DistanceToTheSeller_FromTheSettingsPostalCode()
    {
        using Phone phone = Phones.LoggedIn("distance@test.de");
        Phones.Do(phone, "tap fc_add", "type EntryFiltername Alle", "tap Speichern", "wait Suchfilter (1)",
            "go SettingsPage", "type EntryPlz 20095", "go ErgebnissePage");
        // The seller's postal code is the same as the one just entered in the settings.
        File.AppendAllLines(Phones.Server.FeedFile, new[] { TestServer.CarLine("Seat", "Leon", 11000, plz: "20095") });
        Phones.See(phone, "#1: Seat Leon");
        string row = phone.Screen.Render().Split('\n').First(l => l.Contains("#1: Seat Leon"));
        Assert.Matches(@"\| \d+ km \|", row);
        Assert.DoesNotContain("253 km", row);
    }

    [Fact]
    public void DebugPage_ShowsTheLog_AndClearsIt()
    {
        using Phone phone = Phones.LoggedIn("details@test.de", opens: "#1: Mercedes C 200");
        Phones.Do(phone, "go DebugPage");
        Phones.See(phone, "MainActivity.OnResume()");
        Phones.Do(phone, "tap fc_delete");
        Phones.See(phone, "[ListViewLog] list: 0 rows");
    }

    [Fact]
    public void DebugPageLogout_EndsTheApp_AndTheNextStartShowsTheLoginPage()
    {
        string folder = Phones.Folder();
        using Process app = Phones.Run(Phones.Server.Port, folder, new StringBuilder(), "wait Benutzername", "type UsernameEntry details@test.de",
            "type PasswordEntry " + TestServer.Password, "tap ButtonLogin", "wait Mercedes C 200", "go DebugPage", "tap Abmelden");
        Assert.Equal(0, Phones.Ended(app));
        // Logging out removes the stored username, so the next start shows the login page.
        Assert.DoesNotContain("username", File.ReadAllText(Path.Combine(folder, "preferences.json")));
        using Phone again = Phones.Start(folder);
        Phones.See(again, "Benutzername");
    }

    [Fact]
    public void AccountRemovedOnTheServer_TheAppSaysSoAndEnds()
    {
        string folder = Phones.Folder();
        // PayTo lies far ahead so that an expired licence cannot be why the app later ends. Only
        // the removed account is the cause.
        File.WriteAllText(Path.Combine(folder, "server.json"), "{\"Accounts\":[{\"Username\":\"removed@test.de\",\"Password\":\"" + TestServer.Password + "\",\"PayTo\":\"2100-01-01T00:00:00\"}]}");
        SearchServer server = new SearchServer(TestServer.FreePort(), folder);
        server.Start();
        StringBuilder screen = new StringBuilder();
        using Process app = Phones.Run(server.Port, Phones.Folder(), screen, "wait Benutzername", "type UsernameEntry removed@test.de",
            "type PasswordEntry " + TestServer.Password, "tap ButtonLogin", "wait Suchfilter (", "go ErgebnissePage", "wait Sie wurden abgemeldet!", "answer OK");
        // The builder is read under a lock on itself because Run may still be appending to it. Up
        // to 60 s is allowed for the login and the page change.
        Assert.True(TestServer.WaitFor(() => { lock (screen) return screen.ToString().Contains("(ErgebnissePage)"); }, 60_000), screen.ToString());
        // The server starts again on its port without the account.
        server.Dispose();
        using SearchServer without = new SearchServer(server.Port, Phones.Folder());
        without.Start();
        // Exit code 0 means the app ended by itself after the dialog was answered.
        Assert.Equal(0, Phones.Ended(app));
        Assert.Contains("dialog: FenvoNix Autosuchprogramm | Sie wurden abgemeldet!", screen.ToString());
    }

    [Fact]
    public void AnotherDeviceLogsIn_TheLicencePageSaysSo()
    {
        using Phone phone = Phones.LoggedIn("other@test.de");
        Phones.Do(phone, "go LizenzPage");
        Phones.See(phone, "[LabelSuche] label: läuft.");
        // A second client logs in with the same account against the test server. AutoSetHost is
        // off so that CurrentHost is used as given.
        SolroNex.Shared.Client second = new SolroNex.Shared.Client { AutoSetHost = false, CurrentHost = "127.0.0.1:" + Phones.Server.Port };
        second.Login("other@test.de", TestServer.Password);
        Phones.See(phone, "[LabelSuche] label: Andere Version Online");
    }
}
