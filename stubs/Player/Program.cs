// The start: plays the game from typed commands, one a line, read from standard input or from the
// file named as the argument. The screen goes to standard output; Debug lines and what the
// stand-ins are asked (sounds, vibration, URLs, shares) go to standard error.
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        using (GamePlayer player = GamePlayer.Start(line => Console.Error.WriteLine(line)))
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                try
                {
                    Console.Out.Write(player.Execute(line));
                    if (line.Trim() == "quit") break;
                }
                catch (ArgumentException e)
                {
                    Console.Error.WriteLine("error: " + e.Message);
                }
            }
        }
        return 0;
    }
}
