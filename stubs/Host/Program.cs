// The host's console (not Android): starts the app against the replacement server and is its
// screen and touch.
namespace ElnoDor.Host;

public static class Program
{
    /// <summary>Reads commands from the console until "quit", printing the screen after each.</summary>
    public static void Loop(AppHost host, Screen screen, Func<string, string> command)
    {
        host.Settle();
        Console.Write(screen.Show());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (line.Trim() == "quit") break;
            var answer = command(line);
            if (answer != null) Console.WriteLine(answer);
            host.Settle();
            Console.Write(screen.Show());
        }
    }

    /// <summary>ElnoDor.Host &lt;server host:port&gt; &lt;app data folder&gt; [de|en]</summary>
    public static void Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("Usage: ElnoDor.Host <server host:port> <app data folder> [de|en]");
            Environment.Exit(2);
        }
        var phone = Phone.Start(args[0], Path.GetFullPath(args[1]), args.Length > 2 ? args[2] : "de");
        Loop(phone.Host, phone.Screen, phone.Command);
        phone.Quit();
    }
}
