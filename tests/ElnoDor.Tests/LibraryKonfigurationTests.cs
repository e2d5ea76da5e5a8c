using SolroNex.Shared.Konfiguration;
using System.Globalization;

namespace ElnoDor.Tests;

/// <summary>KonfigurationManager: which licence entries count, and the extra sites they add.</summary>
public class LibraryKonfigurationTests
{
    /// <summary>One entry: field 2 the end date (en-US), field 5 the commands, field 8 blocked.</summary>
    static string Entry(DateTime until, bool blocked, params string[] sites)
    {
        // Commands are tab-separated and joined by CRLF. The trailing "other" command is not a
        // site but still counts, giving the first entry 3 commands.
        var commands = string.Join("\r\n", sites.Select(s => "server\taddSite\t" + s)) + "\r\nserver\tother\tx";
        // Field 2 is MM/dd/yyyy in the invariant culture; field 8 is "True" or "False".
        return string.Join("\t", "1", "user", until.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture), "", "", TestServer.Base64(commands), "", "", blocked.ToString());
    }

    [Fact]
    public void KeepsActiveEntriesAndCollectsTheirSites()
    {
        var today = DateTime.Now.Date;
        // Of these, the expired and the blocked entries are dropped. An entry ending today still
        // counts.
        var text = string.Join("\r\n",
            Entry(today.AddDays(30), false, "willhaben.at", " WillHaben.AT "),
            Entry(today.AddDays(-1), false, "expired.example"),
            Entry(today.AddDays(30), true, "blocked.example"),
            Entry(today, false, "today.example"));

        var m = new KonfigurationManager(TestServer.Base64(text));

        Assert.Equal(2, m.Konfigurations.Count);
        // " WillHaben.AT " is trimmed and matches "willhaben.at" ignoring case, so it appears
        // once.
        Assert.Equal(new[] { "willhaben.at", "today.example" }, m.GetSupportedExtraSites());
        Assert.Equal(3, m.Konfigurations[0].Commands.Count);
        // Empty or null text gives no entries and no sites.
        Assert.Empty(new KonfigurationManager("").Konfigurations);
        Assert.Empty(new KonfigurationManager(null).GetSupportedExtraSites());
    }
}
