/*
 * One log entry, timestamped at creation, with a time-prefixed Funktion label for display.
 */
namespace ElnoDor.App;

public class LogItem
{
    public DateTime Zeit = DateTime.Now;
    public string Funktion { get; set; }
    public string Text { get; set; }
    public string FunktionZeitText { get { return Zeit.ToString("HH:mm:ss") + " " + Funktion; } }
}
