namespace ElnoDor.Host;

public static class Program
{
    /// <summary>Reads commands from the console until "quit", printing the screen after each.</summary>
    public static void Loop(AppHost host, Screen screen, Func<string, string> more)
    {
        host.Settle();
        Console.Write(screen.Show());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (line.Trim() == "quit") break;
            var answer = more(line) ?? (line.Trim() == "" ? null : screen.Run(line));
            if (answer == "") answer = null;
            if (answer != null) Console.WriteLine(answer);
            host.Settle();
            Console.Write(screen.Show());
        }
    }

    public static void Main(string[] args) { }
}
