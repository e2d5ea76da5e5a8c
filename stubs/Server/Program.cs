// A replacement for the search server, not the real one: a small stand-in that serves the SOAP
// operations the app calls (ServerMobileDevice.asmx, FenvoNixClientService.asmx) on 127.0.0.1,
// keeps its accounts in a JSON file and matches the lines of a listing feed file against the
// accounts' filters. Nothing in it makes an account paid; CheckPaymentToken always refuses.
//
// Usage: ElnoDor.Server <port> <dataFolder> [feedFile]
//   dataFolder holds server.json (created when missing); feedFile defaults to dataFolder/feed.txt.

namespace ElnoDor.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: ElnoDor.Server <port> <dataFolder> [feedFile]");
                Environment.Exit(2);
            }
            SearchServer server = new SearchServer(int.Parse(args[0]), args[1], args.Length > 2 ? args[2] : null);
            server.Log = Console.WriteLine;
            server.Start();
            Console.WriteLine("Search server replacement on http://127.0.0.1:" + server.Port + "/ServerMobileDevice.asmx, data " + server.DataFile + ", feed " + server.FeedFile);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
