// Stand-in for the game's download and feedback servers, started by hand beside the Player:
// `dotnet run --project stubs/ContentServer -- PORT`, then GAME_REMOTE=http://127.0.0.1:PORT.
using System;
using System.Threading;

internal static class Program
{
    static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 0;
        var server = new ContentServer();
        server.Start(port);
        Console.WriteLine("Serving " + server.Root + " at " + server.BaseUrl + "; posted forms go to " + server.LogPath);
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
