// Starts the game server's stand-in: server PORT [VERSION] (the game's version that it reports, 3.0 by default).
using System;
using System.Globalization;
using System.Threading;

public static class ServerProgram
{
    public static void Main(string[] args)
    {
        var server = new GameServer();
        if (args.Length > 1) server.version = double.Parse(args[1], CultureInfo.InvariantCulture);
        Console.WriteLine("game server stand-in on 127.0.0.1:" + server.Start(int.Parse(args[0])));
        Thread.Sleep(Timeout.Infinite);
    }
}
